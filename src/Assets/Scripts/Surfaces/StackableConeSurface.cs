/*
 * Adds nothing and behaves exactly as StackableFoodSurface.
 */
using UnityEngine;

public class StackableConeSurface : StackableFoodSurface {

}
