// A receiver that passes its fingers on to another one (a container's back side to the container).
public interface IInputReceiverRelay {
	IInputReceiver AssociatedInputReciever();
}
