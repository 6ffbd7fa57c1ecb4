using UnityEngine;

// For now, this is to keep our Ice Crea Vendor behind people
public class IceBoxSurface : Surface {

	/// <summary>
	/// Leaving this empty skips the base ordering. Items keep whatever order they already have.
	/// </summary>
	public override void DoInitialSorting(){
		
		// dont do the base sorting
		
	}

}
