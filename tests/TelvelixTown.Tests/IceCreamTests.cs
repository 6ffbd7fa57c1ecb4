using UnityEngine;
using Xunit;

// The ice-cream parlour: the ice balls' surface and its placeholders, cones, their holder, flakes, the ice cream man
// waiting in his ice box.
public class IceCreamTests {
	static IceCreamShelfSurface balls;
	static GameObject placeholder;
	static DraggableIceBall vanilla, vanilla2;
	static DraggableItem cone, chicken, man;
	static DraggableIcecreamFlake flake;

	static void Parlour() {
		Scene.Room(() => {
			Scene.Kitchen();
			balls = Scene.Surface<IceCreamShelfSurface>("IcecreamSurface", null, -4f, 0f, 3f, 0.4f);
			placeholder = Scene.Sprite(balls.transform, "Placeholder_Vanilla", -1f, 0.4f, 0.5f, 0.5f).gameObject;
			IceCreamController controller = balls.gameObject.AddComponent<IceCreamController>();
			controller.itemName = "IceBall_Vanilla";
			controller.placeholder = placeholder;
			vanilla = Scene.Food<DraggableIceBall>("IceBall_Vanilla", -5f, 0.45f, 0.5f, 0.5f, balls.transform);
			vanilla.eatParticlesColor = Color.yellow;
			vanilla2 = Scene.Food<DraggableIceBall>("IceBall_Vanilla", -4.3f, 0.45f, 0.5f, 0.5f, balls.transform);
			Scene.DrawnSurface<IcecreamConeHolderContainerSurface>("ConeHolder", 1f, -1f, 1f, 0.4f, 50);
			cone = Scene.Food("Cone", 3f, -2.9f, 0.4f, 0.6f);
			cone.gameObject.AddComponent<StackableConeSurface>();
			chicken = Scene.Food("Chicken", 6f, -2.9f);
			Scene.Surface<IceCreamGuySurface>("IceCreamGuy", null, 5f, 1f, 2f, 0.4f);
			flake = Scene.Food<DraggableIcecreamFlake>("Flake", 4f, -2.9f, 0.2f, 0.5f);
			flake.rotationOnIcecream = 30f;
			IceBoxSurface box = Scene.Surface<IceBoxSurface>("IceBox", null, 7f, -2.4f, 1.5f, 1f);
			man = Scene.Item<DraggableAnimal>("IceCream", 7f, -2.4f, 0.8f, 1f, box.transform);
			man.GetComponent<SpriteRenderer>().sortingOrder = 3;
		});
	}

	[Fact]
	public void IceBallsGoFromTheIceBoxOntoAConeInItsHolderAndAFlakeOnTop() {
		Parlour();
		Assert.False(placeholder.activeSelf);
		Assert.Equal(3, man.GetSortingOrder());

		Scene.Carry(vanilla, new Vector3(0f, -2.5f, 0f));
		Assert.False(placeholder.activeSelf);
		ParticleSystem splat = vanilla.GetComponentInChildren<ParticleSystem>();
		Assert.Equal("LakeSplashParticles", splat.name.Replace("(Clone)", ""));
		Assert.Equal(Color.yellow, splat.startColor);
		Scene.Carry(vanilla2, new Vector3(-1.5f, -2.5f, 0f));
		Assert.True(placeholder.activeSelf);

		Scene.Carry(cone, new Vector3(1f, -0.5f, 0f));
		Assert.Equal("ConeHolder", cone.transform.parent.name);
		Scene.Carry(vanilla, cone.transform.position + new Vector3(0f, 0.6f, 0f));
		Assert.Same(cone.transform, vanilla.transform.parent);
		Scene.Carry(flake, vanilla.transform.position + new Vector3(0f, 0.5f, 0f));
		Assert.Same(cone.transform, flake.transform.parent);
		Assert.Equal(30f, flake.transform.eulerAngles.z, 1);
	}

	[Theory]
	[InlineData("Chicken", "IcecreamSurface", false)]
	[InlineData("IceBall_Vanilla", "IcecreamSurface", true)]
	[InlineData("Chicken", "IceCreamGuy", false)]
	[InlineData("IceCream", "IceCreamGuy", true)]
	[InlineData("IceBall_Vanilla", "ConeHolder", false)]
	public void EachParlourSurfaceTakesOnlyItsOwnThings(string item, string surface, bool taken) {
		Parlour();
		DraggableItem dragged = item == "Chicken" ? chicken : item == "IceCream" ? man : vanilla;
		Transform target = GameObject.Find(surface).transform;
		Scene.Carry(dragged, target.position + new Vector3(0.3f, 0.7f, 0f));
		Assert.Equal(taken, dragged.transform.parent == target);
	}
}
