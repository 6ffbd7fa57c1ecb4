// Stand-in for ParentalLock (the maker's kit: the parental gate): whether the gate is on screen.
public static class ParentalLock {
	// While it is true, buttons ignore input.
	public static bool visible;
}
