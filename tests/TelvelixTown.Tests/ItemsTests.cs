using UnityEngine;
using Xunit;

// Items on surfaces, each from the start with a finger through InputManager.
public class ItemsTests {
	static bool On(Component item, Surface surface) {
		return item.transform.parent == surface.transform && surface.ItemsOnSurface.Contains(item);
	}

	static bool OnFloor(Component item) {
		return item.transform.parent.name == "FloorSurfaceBottom";
	}

	[Fact]
	public void PickUpLiftsTheItemOffItsSurfaceInFrontOfEverything() {
		DraggableItem cup = null, guitar = null;
		Scene.Room(() => {
			Scene.ItemClips("pickUpHardObject", "strum");
			cup = Scene.Item("Cup", -3f, -2.9f, 0.4f, 0.4f);
			guitar = Scene.Item("Guitar", 2f, -2.6f, 0.6f, 1.2f);
			guitar.gameObject.AddComponent<Instrument>();
			AudioParams tune = guitar.gameObject.AddComponent<AudioParams>();
			tune.clipName = "strum";
			tune.soundEvent = AudioParams.SoundEvents.tap;
		});
		Scene.Tap(guitar);
		Assert.True(Scene.Sounding("strum"));

		Vector3 at = cup.transform.position;
		EngineHost.TouchDown(1, Scene.ScreenPoint(at));
		EngineHost.TouchDown(2, Scene.ScreenPoint(guitar.transform.position));
		EngineHost.Step();
		Assert.Equal("LooseItems", cup.transform.parent.name);
		Assert.Equal(Screen.height * 20, cup.sprite.sortingOrder);
		Assert.False(Scene.Sounding("strum") || Scene.Sounding("pickUpHardObject"));

		Scene.Wait(0.4f);
		Assert.True(Scene.Sounding("pickUpHardObject"));
		Assert.Equal(1.2f, cup.transform.localScale.x, 3);
		Assert.Equal(at.y + cup.dragOffset / 100f, cup.transform.position.y, 2);
	}

	[Fact]
	public void DraggedItemFollowsTheFingerAndStaysAboveTheScreenBottom() {
		DraggableItem cup = null;
		Scene.Room(() => cup = Scene.Item("Cup", -3f, -2.9f, 0.4f, 0.4f));
		Scene.Hold(cup.transform.position, new Vector3(2f, 1f, 0f));
		Vector3 held = cup.transform.position;
		EngineHost.TouchMove(1, Scene.ScreenPoint(new Vector3(3f, 1.5f, 0f)));
		EngineHost.Step();
		Assert.True((held + new Vector3(1f, 0.5f, 0f) - cup.transform.position).magnitude < 0.001f);

		EngineHost.TouchMove(1, Scene.ScreenPoint(new Vector3(0f, -5f, 0f)));
		EngineHost.Step();
		Assert.Equal(cup.MinYPosition(), cup.transform.position.y - 0.2f, 3);
	}

	[Fact]
	public void DroppedItemsFallOntoTheSurfaceBelowWithTheirOwnSound() {
		DraggableItem cup = null, pillow = null;
		TabletopSurface table = null;
		Scene.Room(() => {
			Scene.ItemClips("putDownHardObject", "putDownSoftObject");
			table = Scene.Surface<TabletopSurface>("Table", null, 2f, 0f, 3f, 0.4f);
			cup = Scene.Item("Cup", -3f, -2.9f, 0.4f, 0.4f);
			pillow = Scene.Item("Pillow", -1f, -2.9f, 0.8f, 0.4f);
			pillow.audioType = GeneralItem.AudioType.soft;
		});
		Scene.Drag(cup, 2f, 0.8f, 0.1f);
		Assert.True(Scene.Sounding("putDownHardObject") && !Scene.Sounding("putDownSoftObject"));
		Scene.Drag(pillow, 0f, -1f);
		Assert.True(Scene.Sounding("putDownSoftObject"));
		Assert.True(On(cup, table) && OnFloor(pillow));
		Assert.Equal(table.TopEdge(), cup.GetBottomPos(), 2);
		Assert.Equal(Vector3.one, pillow.transform.localScale);
		Assert.False(cup.isBeingDragged || pillow.isBeingDragged);
	}

	// With no surface below it, not even the floor, an item is let go where the finger left it.
	[Fact]
	public void ItemDroppedWhereThereIsNoSurfaceStaysWhereItIsLetGo() {
		DraggableItem cup = null;
		Scene.Room(() => {
			GameObject.Find("FloorSurfaceBottom").SetActive(false);
			cup = Scene.Item("Cup", -3f, 1f, 0.4f, 0.4f);
		});
		Scene.Hold(cup.transform.position, new Vector3(2f, 1f, 0f));
		Vector3 held = cup.transform.position;
		EngineHost.TouchUp(1, Scene.ScreenPoint(new Vector3(2f, 1f, 0f)));
		Scene.Wait(1f);
		Assert.False(cup.isBeingDragged);
		Assert.Equal("LooseItems", cup.transform.parent.name);
		Assert.Equal(held, cup.transform.position);
		Assert.Equal(Vector3.one, cup.transform.localScale);
	}

	[Fact]
	public void TapTogglesTheAnimatedSpriteButADragDoesNot() {
		DraggableItem radio = null;
		AnimatedSprite dial = null;
		Scene.Room(() => {
			radio = Scene.Item("Radio", 0f, -2.7f, 1f, 0.8f);
			dial = Scene.Animated(radio);
		});
		Scene.Tap(radio);
		Assert.True(dial.hasBeenToggled);
		Assert.Equal("Radio_02", radio.sprite.sprite.name);
		Scene.Tap(radio);
		Assert.False(dial.hasBeenToggled);
		Assert.Equal("Radio_00", radio.sprite.sprite.name);
		Scene.Drag(radio, 2f, -2.7f);
		Assert.False(dial.hasBeenToggled);
	}

	[Fact]
	public void ItemsSortByHeightOnTheFloorAndTakeTheirSurfacesOrderElsewhere() {
		DraggableItem back = null, front = null, cup = null;
		TabletopSurface table = null;
		Scene.Room(() => {
			back = Scene.Item("Back", -3f, -2.5f, 0.5f, 0.5f);
			front = Scene.Item("Front", -2f, -3f, 0.5f, 0.5f);
			cup = Scene.Item("Cup", 0f, -2.9f, 0.4f, 0.4f);
			table = Scene.DrawnSurface<TabletopSurface>("Table", 3f, 0f, 3f, 0.6f, 7600);
			table.tabletopSprite = table.GetComponent<SpriteRenderer>();
		});
		Assert.True(front.sprite.sortingOrder > back.sprite.sortingOrder);
		Scene.Drag(back, -1.5f, -3.6f);
		Assert.True(back.sprite.sortingOrder > front.sprite.sortingOrder);
		Scene.Drag(cup, 3f, 0.5f);
		Assert.True(On(cup, table));
		Assert.Equal(7601, cup.sprite.sortingOrder);
	}

	[Fact]
	public void ItemsInAContainerShareItsOrderAndTravelWithIt() {
		DraggableContainer box = null;
		DraggableItem apple = null, pear = null;
		Scene.Room(() => {
			box = Scene.Container("Box", -2f, -2.8f, 2f, 0.8f);
			apple = Scene.Item("Apple", 2f, -2.9f, 0.5f, 0.5f);
			pear = Scene.Item("Pear", 3f, -2.9f, 0.5f, 0.5f);
		});
		ContainerSurface inside = box.GetComponent<ContainerSurface>();
		Scene.Drag(apple, -2f, -1.8f);
		Scene.Drag(pear, -1.5f, -1.8f);
		Assert.True(On(apple, inside) && On(pear, inside));
		Assert.True(apple.GetBottomPos() < inside.TopEdge());

		Scene.Drag(box, 3f, -2.6f);
		int order = box.sprite.sortingOrder;
		Assert.Equal(new[] { order, order, order }, new[] { apple.sprite.sortingOrder, pear.sprite.sortingOrder, inside.BackSide.sortingOrder });
		Assert.True(apple.transform.position.x > 1.5f && pear.transform.position.x < 3.5f);
	}

	[Fact]
	public void ContainerBackSideRelaysTouchesAndDropsToTheContainer() {
		DraggableContainer basket = null;
		DraggableItem cup = null;
		Scene.Room(() => {
			Scene.Surface<TabletopSurface>("Counter", null, 0f, -1.6f, 4f, 0.4f);
			basket = Scene.Container("Basket", 0f, -2.8f, 2f, 0.6f, 1.2f);
			cup = Scene.Item("Cup", -4f, -2.9f, 0.4f, 0.4f);
		});
		Scene.Drag(cup, 0.2f, -1.9f);
		Assert.True(On(cup, basket.GetComponent<ContainerSurface>()));

		Vector3 rim = basket.transform.position + new Vector3(-0.8f, 1f, 0f);
		Scene.Drag(rim, rim + new Vector3(2f, -1f, 0f));
		Assert.True(OnFloor(basket));
		Assert.InRange(basket.transform.position.x, 0.9f, 1.3f);
		Assert.Equal(basket.transform, cup.transform.parent);
	}

	[Fact]
	public void FullContainerRefusesAnEleventhItemAndShakes() {
		DraggableContainer box = null;
		DraggableItem extra = null;
		Scene.Room(() => {
			box = Scene.Container("Box", -2f, -2.8f, 2f, 0.8f);
			for (int i = 0; i < 10; i++) Scene.Item("Sock" + i, -2.6f + (i % 4) * 0.4f, -2.3f, 0.3f, 0.3f, box.transform);
			extra = Scene.Item("Extra", 2f, -2.8f, 0.3f, 0.3f);
		});
		Vector2 at = Scene.Hold(extra.transform.position, new Vector3(-2f, -1.7f, 0f));
		Scene.Wait(0.2f);
		EngineHost.TouchUp(1, at);
		Scene.Wait(0.1f);
		Assert.InRange(box.transform.position.x + 2f, 0.05f, 0.2f);
		Scene.Wait(1f);
		Assert.Equal(-2f, box.transform.position.x, 3);
		Assert.Equal(10, box.GetComponent<ContainerSurface>().NumberOfItems());
		Assert.True(OnFloor(extra));
	}

	[Fact]
	public void TrashThrowsItemsAwayAndTheRegisterTakesMoney() {
		MoneySurface register = null;
		DraggableItem board = null, hat = null, coin = null;
		Scene.Room(() => {
			Scene.ItemClips("putInTrash", "registerOpen");
			Scene.DrawnSurface<TrashCanSurface>("TrashCan", 0f, -2.5f, 1f, 1.2f, 7000);
			register = Scene.DrawnSurface<MoneySurface>("Register", 3f, -2.4f, 1.2f, 0.8f, 7000);
			Scene.Animated(register);
			board = Scene.Item("Board", -3f, -2.9f, 2f, 0.4f);
			hat = Scene.Item<DraggableHat>("Hat", -4f, -2.9f, 0.6f, 0.4f);
			coin = Scene.Item<DraggableMoney>("Coin", 4.5f, -2.9f, 0.3f, 0.3f);
		});
		EngineHost.TouchUp(1, Scene.Hold(board.transform.position, new Vector3(0f, -1.8f, 0f)));
		Scene.Wait(0.35f);
		Assert.Equal(0.4f, board.transform.localScale.x, 2);
		Scene.Wait(0.5f);
		Assert.True(board == null && Scene.Sounding("putInTrash"));
		Scene.Drag(hat, 0f, -1.5f);
		Assert.True(OnFloor(hat));

		Scene.Drag(coin, 3f, -1.7f);
		Assert.True(coin == null && Scene.Sounding("registerOpen"));
		Assert.Equal("Register_02", register.GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void VaseCentresAFlowerAndAHookHangsOneItem() {
		VaseContainerSurface vase = null;
		HookSurface hook = null;
		DraggableItem flower = null, coat = null, scarf = null;
		Scene.Room(() => {
			vase = Scene.DrawnSurface<VaseContainerSurface>("Vase", -2f, -2.3f, 0.6f, 1f, 7000);
			hook = Scene.Surface<HookSurface>("Hook", null, 2f, 1f, 0.4f, 0.4f);
			Scene.Sprite(hook.transform, "HookPosition", 0f, 0.1f, 0.1f, 0.1f);
			flower = Scene.Item("Flower", -4f, -2.9f, 0.3f, 1f);
			flower.fitsInVase = true;
			coat = Scene.Item("Coat", 4f, -2.9f, 0.8f, 1.2f);
			scarf = Scene.Item("Scarf", 5f, -2.9f, 0.3f, 1f);
			coat.isHangable = scarf.isHangable = true;
			coat.rotationWhenHanging = 10f;
			// a sign that hangs on its own hook and is only tapped
			HookSurface signHook = Scene.Surface<HookSurface>("SignHook", null, -4f, 1f, 0.4f, 0.4f);
			Scene.Sprite(signHook.transform, "HookPosition", 0f, 0.1f, 0.1f, 0.1f);
			Scene.Sprite(signHook.transform, "Sign", 0f, -1f, 0.6f, 0.4f).gameObject.AddComponent<TappableItem>();
		});
		Assert.Equal(new Vector2(-4f, 1.1f - 0.2f), (Vector2)GameObject.Find("Sign").transform.position);
		Scene.Drag(flower, -1.8f, -1f);
		Assert.True(On(flower, vase));
		Assert.Equal(-2f, flower.transform.position.x, 3);
		Assert.Equal(vase.BottomEdge() + 0.05f, flower.GetBottomPos(), 2);

		Scene.Drag(coat, 2f, 0.6f);
		Assert.True(On(coat, hook));
		Assert.Equal(new Vector2(2f, 1.1f - 0.6f), (Vector2)coat.transform.position);
		Assert.Equal(10f, coat.transform.eulerAngles.z, 1);
		Scene.Drag(scarf, 2f, 0.6f);
		Assert.True(OnFloor(scarf));
	}

	[Fact]
	public void StackHoldsItemsOnItsTopAndTheTrayCarriesTheStack() {
		DraggableItem plate = null;
		DraggableItem[] cookies = new DraggableItem[3];
		TraySurface tray = null;
		Scene.Room(() => {
			plate = Scene.Item("Plate", -2f, -2.8f, 1.2f, 0.2f);
			plate.gameObject.AddComponent<StackableSurface>();
			for (int i = 0; i < 3; i++) cookies[i] = Scene.Item("Cookie" + i, 1f + i, -2.9f, 0.4f, 0.2f);
			tray = Scene.Surface<TraySurface>("Tray", null, 3f, 0.5f, 3f, 0.3f);
		});
		StackableSurface stack = plate.GetComponent<StackableSurface>();
		foreach (DraggableItem cookie in cookies) Scene.Drag(cookie, -2f, -2.6f);
		Assert.Equal(3, stack.NumberOfItems());
		Assert.Equal(stack.TopEdge() + stack.yOffset, cookies[0].GetBottomPos(), 2);
		Assert.Equal(plate.sprite.sortingOrder, cookies[2].sprite.sortingOrder);

		Scene.Drag(plate, 3f, 1f);
		Assert.True(On(plate, tray));
		Assert.Equal(plate.transform, cookies[0].transform.parent);
		Assert.Equal(tray.TopEdge(), plate.GetBottomPos(), 2);
	}

	[Fact]
	public void FridgeDoorSpringsBackAndBlocksDropsWhileClosed() {
		DraggableFridgeDoor door = null;
		ShelfSurface shelf = null;
		DraggableItem milk = null, jam = null;
		Scene.Room(() => {
			shelf = Scene.Surface<ShelfSurface>("FridgeShelf", null, -3f, 0f, 1.6f, 0.1f);
			SpriteRenderer front = Scene.Sprite(null, "FridgeDoor", -3f, 0.3f, 1.6f, 2f);
			front.sortingOrder = 7000;
			front.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 2f);
			door = front.gameObject.AddComponent<DraggableFridgeDoor>();
			door.xMin = -1.5f;
			milk = Scene.Item("Milk", -1f, -2.9f, 0.4f, 0.4f);
			jam = Scene.Item("Jam", 0f, -2.9f, 0.3f, 0.3f);
		});
		Scene.Drag(milk, -3f, 0.5f);
		Assert.True(OnFloor(milk));
		Vector2 at = Scene.Hold(door.transform.position, new Vector3(-6f, 0.8f, 0f));
		Assert.Equal(new Vector2(-4.5f, 0.3f), (Vector2)door.transform.position);
		Scene.Drag(milk.transform.position, new Vector3(-3f, 0.5f, 0f), 2);
		Scene.Drag(jam.transform.position, new Vector3(-2.6f, 0.5f, 0f), 2);
		Assert.True(On(milk, shelf) && On(jam, shelf));
		EngineHost.TouchUp(1, at);
		Scene.Wait(0.2f);
		Assert.Equal(-4.5f, door.transform.position.x, 2);
		Scene.Wait(1.4f);
		Assert.Equal(-3f, door.transform.position.x, 2);
	}

	[Fact]
	public void ConveyorCarriesItemsToTheScannerAndStopsWhenTheyArrive() {
		ConveyoringSurface belt = null;
		BarCodeReader reader = null;
		DraggableItem cup = null, can = null;
		Scene.Room(() => {
			Scene.ItemClips("barcodeScanner");
			belt = Scene.DrawnSurface<ConveyoringSurface>("Belt", 0f, 0f, 6f, 0.3f, 7600);
			Scene.Animated(belt, true);
			belt.direction = new Vector3(1f, 0f, 0f);
			belt.speed = 0.02f;
			reader = Scene.Sprite(null, "Scanner", 2.5f, 0.4f, 0.6f, 0.5f).gameObject.AddComponent<BarCodeReader>();
			reader.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.5f);
			belt.barCodeReader = reader;
			cup = Scene.Item("Cup", -2f, -2.9f, 0.4f, 0.4f);
			can = Scene.Item("Can", -3f, -2.9f, 0.4f, 0.4f);
		});
		AnimatedSprite motor = belt.GetComponent<AnimatedSprite>();
		Scene.Drag(cup, -2f, 0.3f, 0.5f);
		Assert.True(On(cup, belt) && motor.hasBeenToggled && motor.IsPlaying());
		float x = cup.transform.position.x;
		Scene.Wait(1f);
		Assert.Equal(x + 1.2f, cup.transform.position.x, 1);
		Assert.False(Scene.Sounding("barcodeScanner"));
		Scene.Wait(3f);
		Assert.Equal(belt.conveyorEnd + 0.2f, cup.transform.localPosition.x, 1);
		Assert.True(Scene.Sounding("barcodeScanner"));
		Scene.Wait(5f);
		Assert.False(motor.hasBeenToggled || motor.IsPlaying() || Scene.Sounding("barcodeScanner"));

		Scene.Hold(can.transform.position, reader.transform.position + new Vector3(0.6f, 0f, 0f));
		Assert.True(Scene.Sounding("barcodeScanner"));
		Assert.Equal(Color.red, reader.GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void GiftTableWrapsAnItemButNotAContainer() {
		GiftTableSurface table = null;
		DraggableItem cup = null, box = null;
		Scene.Room(() => {
			Scene.ItemClips("puff", "wrapGift");
			Scene.SidewalkBelow();
			foreach (string name in new[] { "Present_Yellow", "Present_PolkaDot", "Present_Green" }) Scene.PresentPrefab(name);
			Scene.ItemEffect("FoodTransformParticles");
			table = Scene.Surface<GiftTableSurface>("GiftTable", null, 2f, 0f, 3f, 0.6f);
			cup = Scene.Item("Cup", -2f, -2.9f, 0.4f, 0.4f);
			box = Scene.Container("Box", -4f, -2.8f, 1f, 0.6f);
		});
		Scene.Drag(cup, 2f, 0.5f, 0.3f);
		Assert.False(cup.GetComponent<BoxCollider2D>().enabled);
		Scene.Wait(0.2f);
		Assert.True(Scene.Sounding("puff") && Scene.Sounding("wrapGift"));
		DraggableGift gift = cup.transform.parent.GetComponent<DraggableGift>();
		Assert.Equal("Cup", gift.wrappedObjectId);
		Assert.False(cup.sprite.enabled || gift.sprite.enabled);
		Scene.Wait(0.3f);
		Assert.True(gift.sprite.enabled && On(gift, table));
		Assert.NotNull(gift.GetComponent<DraggableItemData>());

		Scene.Drag(box, 2f, 0.5f);
		Assert.True(On(box, table) && box.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void TappedGiftOpensAndATappedGashaponVanishes() {
		DraggableGift gift = null;
		DraggableGashapon gashapon = null;
		DraggableItem cup = null;
		Scene.Room(() => {
			Scene.ItemClips("puff");
			Scene.SidewalkBelow();
			Scene.PresentPrefab("Present_Green");
			Scene.ItemEffect("PresentOpeningParticles");
			gift = Scene.Item<DraggableGift>("Present_Green", -2f, -2.7f, 0.8f, 0.8f);
			cup = Scene.Item("Cup", -2f, -2.7f, 0.4f, 0.4f, gift.transform);
			gashapon = Scene.Item<DraggableGashapon>("Gashapon", 3f, -2.9f, 0.5f, 0.5f);
		});
		Assert.False(cup.sprite.enabled);
		Scene.Tap(gift);
		Assert.True(gift.hasBeenUnwrapped);
		Assert.Equal("Present_Green_Open", gift.sprite.sprite.name);
		Assert.True(OnFloor(cup) && cup.sprite.enabled && cup.GetComponent<BoxCollider2D>().enabled);
		Assert.True(gift.GetBottomPos() < cup.GetBottomPos());

		Scene.Tap(gashapon, 0.5f);
		Assert.False(gashapon.sprite.enabled || gashapon.GetComponent<BoxCollider2D>().enabled);
		Assert.True(Scene.Sounding("puff"));
		Scene.Wait(0.6f);
		Assert.True(gashapon == null);
	}

	[Fact]
	public void ItemHeldAtTheScreenEdgeScrollsTheRoom() {
		DraggableItem cup = null;
		Scene.Room(() => {
			Scene.Sprite(GameObject.Find("Background").transform, "Street", 0f, 0f, 30f, 7.68f);
			cup = Scene.Item("Cup", 3f, -2.9f, 0.4f, 0.4f);
		});
		Vector2 edge = Scene.Hold(cup.transform.position, new Vector3(4.9f, -2.5f, 0f));
		float x = cup.transform.position.x, cameraX = Camera.main.transform.position.x;
		Scene.Wait(0.5f);
		Assert.Equal(cameraX + 4f, Camera.main.transform.position.x, 3);
		Assert.Equal(x + 4f, cup.transform.position.x, 3);
		Scene.Wait(1.5f);
		EngineHost.TouchUp(1, edge);
		Scene.Wait(1f);
		Assert.Equal(15f - 5.12f, Camera.main.transform.position.x, 2);
		Assert.True(OnFloor(cup));
	}

	[Fact]
	public void CancelledTouchPutsTheItemBackOnItsSurface() {
		DraggableItem cup = null;
		TabletopSurface table = null;
		Scene.Room(() => {
			table = Scene.Surface<TabletopSurface>("Table", null, 3f, 0f, 3f, 0.4f);
			cup = Scene.Item("Cup", 3f, 0.4f, 0.4f, 0.4f, table.transform);
		});
		Vector3 before = cup.transform.position;
		Scene.Hold(before, new Vector3(-2f, -1f, 0f));
		Assert.Equal("LooseItems", cup.transform.parent.name);
		EngineHost.TouchCancel(1);
		Scene.Wait(1f);
		Assert.True(On(cup, table));
		Assert.Equal(before, cup.transform.position);
	}
}
