// A collider that stands for another object's surface (a container's back side for the container).
public interface ISurfaceRelay {
	Surface AssociatedSurface();
}
