// A disc that plays a movie when it is dropped on a TV.
public class DraggableMovieDisc : DraggableItem {

    // Names the Tv_Videos/<movieName>/ frames and the Audio/<movieName> soundtrack
    public string movieName;
}
