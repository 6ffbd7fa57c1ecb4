using UnityEngine;
using Xunit;

public class InputTests {
	[Fact]
	public void DragThroughInputManagerDropsTheItemOnTheSurfaceBelow() {
		DraggableItem chicken = null;
		TabletopSurface table = null;
		Scene.Room(() => {
			table = Scene.Surface<TabletopSurface>("Table", null, 3f, 0f, 3f, 0.4f);
			chicken = Scene.Item("Chicken", -3f, -2.9f, 0.8f, 0.5f);
		});
		Assert.Equal("FloorSurfaceBottom", chicken.transform.parent.name);
		int orderOnFloor = chicken.sprite.sortingOrder;

		Scene.Drag(chicken, 3f, 1f);

		Assert.Same(table.transform, chicken.transform.parent);
		Assert.Contains(chicken, table.ItemsOnSurface.ToArray());
		Assert.Equal(table.TopEdge(), chicken.GetBottomPos(), 2);
		Assert.NotEqual(orderOnFloor, chicken.sprite.sortingOrder);
	}
}

public class InputTapTests {
	[Fact]
	public void TapThroughInputManagerTogglesTheLamp() {
		LightSource lamp = null;
		Scene.Room(() => {
			DraggableItem item = Scene.Item("Lamp", 0f, -2.5f, 0.6f, 1.2f);
			lamp = item.gameObject.AddComponent<LightSource>();
			lamp.currentBrightness = 0f;
		});
		Scene.Tap(lamp);
		Assert.True(lamp.isLit());
		Scene.Tap(lamp);
		Assert.False(lamp.isLit());
	}
}
