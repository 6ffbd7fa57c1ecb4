// Money: the only item the cash register takes.
public class DraggableMoney : DraggableItem {
}
