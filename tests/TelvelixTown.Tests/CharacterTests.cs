using System.Linq;
using UnityEngine;
using Xunit;

// The characters, and what hands, heads and seats take.
public class CharacterTests {
	static readonly Vector3 Body = Vector3.up;	// where a finger takes a standing character

	static Character Of(DraggableCharacter c) { return c.GetComponent<Character>(); }
	static Transform Part(Component c, string name) { return c.transform.Find(name); }
	static string Face(DraggableCharacter c) { return Part(c, "Head/Face_Default").GetComponent<SpriteRenderer>().sprite.name; }
	static float Leg(DraggableCharacter c) { return Part(c, "LegLeft").localScale.y; }
	static float Angle(Component c) { return Mathf.DeltaAngle(0f, c.transform.eulerAngles.z); }
	static readonly string[] ToiletSounds = { "putInToilet", "fart1", "fart2", "fart3", "fart4", "fart5", "fart6" };
	static Vector3 Hand(DraggableCharacter c, string side) { return Part(c, "Arm" + side).position + new Vector3(0f, -0.2f, 0f); }

	[Fact]
	public void PickedUpCharacterStandsTallThenIsPutDownOrFloatsInTheLake() {
		DraggableCharacter ann = null, bob = null;
		float shore = 0f;	// where the floor meets the lake
		Scene.Room(() => {
			Scene.ItemClips("pickUpCharacter", "putDownCharacter");
			shore = Scene.Lake().LeftEdge();
			ann = Scene.Character("Ann", shore - 2.5f, -3.4f);
			bob = Scene.Character("Bob", shore - 3.2f, -3.4f);
		});

		Scene.PickUp(ann, Body);
		Assert.True(Scene.Sounding("pickUpCharacter"));
		Assert.Equal("Characters", ann.transform.parent.name);
		Assert.Equal(Screen.height * 20, ann.GetSortingOrder());
		Scene.Wait(0.3f);
		Assert.Equal(1.2f, ann.transform.localScale.x, 2);
		Scene.MoveTo(new Vector3(shore - 1.2f, -3f, 0f));
		Scene.LetGo();
		Assert.True(Scene.Sounding("putDownCharacter"));
		Assert.Equal("FloorSurfaceBottom", ann.transform.parent.name);
		Assert.Equal(-3f, ann.transform.position.y, 2);
		Assert.Equal(Utilities.Instance.LayerOrderForPosition(ann.transform.position), ann.GetSortingOrder());

		// dropped with its feet in the water at y = -2, it floats a tenth of its height (2.5) higher, bobbing 0.125 down
		Scene.Carry(bob, new Vector3(shore + 3f, -2f, 0f), 2f, Body);
		Assert.Equal("LakeSurface", bob.transform.parent.name);
		Assert.InRange(bob.transform.position.y, -1.75f - 0.13f, -1.75f + 0.01f);
	}

	[Fact]
	public void CharactersSitOnAChairAtItsOffsetAndSideBySideOnASofa() {
		DraggableCharacter ann = null, bob = null, cid = null;
		ChairSurface chair = null;
		SofaSurface sofa = null;
		Scene.Room(() => {
			chair = Scene.DrawnSurface<ChairSurface>("Chair", -3.5f, -2f, 1.2f, 0.3f, 7900);
			chair.CharacterOffsetX = 0.1f;
			chair.CharacterOffsetY = 0.3f;
			sofa = Scene.DrawnSurface<SofaSurface>("Sofa", 2f, -2f, 3f, 0.3f, 7900);
			ann = Scene.Character("Ann", -1f, -3.4f);
			bob = Scene.Character("Bob", 0f, -3.4f);
			cid = Scene.Character("Cid", 4.5f, -3.4f);
		});

		Scene.Carry(ann, new Vector3(-3.5f, -2f, 0f), 1.5f, Body);
		Assert.Same(chair.transform, ann.transform.parent);
		Assert.True(Of(ann).isSittingDown);
		Assert.Equal(0.5f, Leg(ann));
		// the body's bottom (0.6 above the feet) on the seat's bottom edge, raised by the chair's offsets
		Assert.Equal(-3.5f + 0.1f, ann.transform.position.x, 2);
		Assert.Equal(-2.15f + 0.3f - 0.6f, ann.transform.position.y, 2);
		Assert.Equal(7901, ann.GetSortingOrder());

		Scene.Carry(bob, new Vector3(1.2f, -2f, 0f), 1.5f, Body);
		Scene.Carry(cid, new Vector3(2.8f, -2f, 0f), 1.5f, Body);
		Assert.Same(sofa.transform, bob.transform.parent);
		Assert.Same(sofa.transform, cid.transform.parent);
		Assert.Equal(new[] { 7901, 7902 }, new[] { bob.GetSortingOrder(), cid.GetSortingOrder() }.OrderBy(o => o));

		Scene.Carry(ann, new Vector3(-1f, -3f, 0f), 1.5f, Body);
		Assert.False(Of(ann).isSittingDown);
		Assert.Equal(1f, Leg(ann));
		Assert.False(chair.taken);
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void TapOnACharacterOnTheToiletPlaysAToiletSoundWhenTheLidIsClosed(bool openLid, bool toiletSound) {
		DraggableCharacter ann = null;
		ToiletSeatSurface toilet = null;
		Scene.Room(() => {
			Scene.ItemClips(ToiletSounds);
			toilet = Scene.Toilet(3f, -2f);
			ann = Scene.Character("Ann", -2f, -3.4f);
		});
		if (openLid) Scene.Tap(toilet.toiletLidCollider);

		Scene.Carry(ann, new Vector3(3f, -2.15f, 0f), 1.5f, Body);
		Assert.Same(toilet.transform, ann.transform.parent);
		Assert.False(toilet.toiletLidCollider.enabled);

		Scene.Tap(ann.transform.position + Body, 1, 0.1f);
		Assert.Equal(toiletSound, ToiletSounds.Any(Scene.Sounding));
		Scene.Wait(1f);
		Assert.Same(toilet.transform, ann.transform.parent);

		Scene.Carry(ann, new Vector3(-2f, -3f, 0f), 1.5f, Body);
		Assert.True(toilet.toiletLidCollider.enabled);
	}

	[Fact]
	public void CharacterLiesAsleepInABedUntilLiftedAndASleeperLoadsLyingDown() {
		DraggableCharacter ann = null, sam = null;
		BedSurface bed = null;
		Scene.Room(() => {
			bed = Scene.DrawnSurface<BedSurface>("Bed", 1f, 0f, 3f, 0.4f, 7700);
			sam = Scene.Character("Sam", 1.5f, 0f, bed.transform);
			Of(sam).isSleeping = true;
			ann = Scene.Character("Ann", -3f, -3.4f);
		});
		Assert.Equal(90f, Angle(sam), 1);
		Assert.True(bed.taken);
		Assert.Equal("Character_Sam_Face_Blink", Face(sam));

		// Sam lies with his body left of his feet: a finger takes him there and puts him down
		Scene.Carry(sam, new Vector3(3.5f, -3f, 0f), 1.5f, new Vector3(-1f, 0.1f, 0f));
		Assert.False(Of(sam).isSleeping);
		Assert.Equal(0f, Angle(sam), 1);
		Assert.False(bed.taken);

		Scene.Carry(ann, new Vector3(0f, 0f, 0f), 1.5f, Body);
		Assert.Same(bed.transform, ann.transform.parent);
		Assert.True(Of(ann).isSleeping);
		Assert.Equal(90f, Angle(ann), 1);
		Assert.True(bed.taken);
		// laid from the bed's left edge, the feet its height (2.5) in, on the bed's middle line
		Assert.Equal(new Vector2(1f - 1.5f + 2.5f, 0f), (Vector2)ann.transform.position);
	}

	[Fact]
	public void ArmReachesForAnItemHeldAboveItsHandButNotForACharacter() {
		DraggableCharacter ann = null, bob = null;
		DraggableItem cup = null;
		Scene.Room(() => {
			ann = Scene.Character("Ann", -2f, -3.4f);
			bob = Scene.Character("Bob", 2f, -3.4f);
			cup = Scene.Item("Cup", 0f, -3f, 0.4f, 0.5f);
		});
		FollowLimb arm = Part(ann, "ArmLeft").GetComponent<FollowLimb>();

		Scene.PickUp(bob, Body);
		Scene.MoveTo(Hand(ann, "Left") + new Vector3(0f, -0.375f, 0f));
		Assert.Null(arm.TargetItem);
		Scene.LetGo();

		Scene.PickUp(cup);
		Scene.MoveTo(Hand(ann, "Left") + new Vector3(0.1f, 0f, 0f));
		Scene.Wait(0.5f);
		Assert.Same(cup.gameObject, arm.TargetItem);
		Assert.NotEqual(0f, Angle(arm), 0);
		Scene.MoveTo(new Vector3(0f, 0f, 0f));
		Assert.Null(arm.TargetItem);
	}

	[Fact]
	public void ItemsInHandsAreHeldRotatedMirroredOnTheRightAndDrawnAtTheCharactersOrder() {
		DraggableCharacter ann = null, bob = null;
		DraggableItem bowl = null, cup = null, book = null;
		Scene.Room(() => {
			ann = Scene.Character("Ann", -2f, -3.4f);
			bob = Scene.Character("Bob", 3f, -3.4f);
			book = Scene.Item("Book", 0f, 0f, 0.4f, 0.5f, Part(bob, "ArmRight"));
			book.transform.localPosition = new Vector3(0f, -0.4f, 0f);
			book.rotationWhenHeld = 20f;
			foreach (string name in new[] { "Bowl", "Cup" }) {
				DraggableItem item = Scene.Item(name, name == "Bowl" ? 0f : 1f, -3f, 0.6f, 0.4f);
				SpriteTextureLoader loader = item.gameObject.AddComponent<SpriteTextureLoader>();
				loader.spritePath = "Graphics/Food/Items_hd/Items";
				item.gameObject.AddComponent<StateChange>().characterStateSpriteName = name + "_Held";
				Scene.AddSprite("Graphics/Food/Items_hd/" + name + "_Held", name + "_Held", 0.6f, 0.5f);
				item.rotationWhenHeld = 30f;
				if (name == "Bowl") bowl = item; else cup = item;
			}
		});
		Assert.Same(book.gameObject, Of(bob).ItemInRightHand);
		Assert.Equal(20f, Angle(book), 1);

		Scene.Carry(bowl, Hand(ann, "Left"));
		Scene.Carry(cup, Hand(ann, "Right"));
		Assert.Same(bowl.gameObject, Of(ann).ItemInLeftHand);
		Assert.Same(cup.gameObject, Of(ann).ItemInRightHand);
		Assert.Equal(new[] { "Bowl_Held", "Cup_Held" }, new[] { Scene.Shows(bowl), Scene.Shows(cup) });
		Assert.Equal(-30f, Angle(bowl), 1);
		Assert.Equal(30f, Angle(cup), 1);
		Assert.Equal(-1f, cup.transform.localScale.x, 2);

		Scene.Carry(ann, new Vector3(0f, -3f, 0f), 1.5f, Body);
		int order = ann.GetSortingOrder();
		Assert.Equal(Utilities.Instance.LayerOrderForPosition(ann.transform.position), order);
		Assert.All(ann.GetComponentsInChildren<SpriteRenderer>(), part => Assert.Equal(order, part.sortingOrder));
	}

	[Fact]
	public void EdibleItemDroppedAtTheMouthIsEatenWithTheChewOfItsKind() {
		DraggableCharacter ann = null;
		DraggableItem chips = null, jelly = null;
		Scene.Room(() => {
			Scene.ItemClips("characterChew", "characterChewCrispy", "characterChewSloppy");
			ann = Scene.Character("Ann", -2f, -3.4f);
			chips = Scene.Item("Chips", 1f, -3f, 0.4f, 0.4f);
			jelly = Scene.Item("Jelly", 2f, -3f, 0.4f, 0.4f);
			chips.isEdible = jelly.isEdible = true;
			chips.chewAudioType = GeneralItem.ChewAudioType.chrispy;
			jelly.chewAudioType = GeneralItem.ChewAudioType.sloppy;
		});
		CharacterHeadSurface head = Part(ann, "Head").GetComponent<CharacterHeadSurface>();
		DraggableItemData chipsData = chips.GetComponent<DraggableItemData>();

		Scene.Carry(chips, head.transform.TransformPoint(head.mouthPosition), 0.2f);
		Assert.True(Scene.Sounding("characterChewCrispy"));
		Assert.False(Scene.Sounding("characterChew"));
		Assert.True(head.eatParticles.isPlaying);
		Assert.Same(head.transform, head.eatParticles.transform.parent);
		Scene.Wait(0.5f);
		Assert.True(chips == null);
		Assert.DoesNotContain(chipsData, TravelObjectsHandler.Instance.AllDraggableObjectsInScene);

		Scene.Carry(jelly, head.transform.TransformPoint(head.mouthPosition), 1f);
		Assert.True(Scene.Sounding("characterChewSloppy"));
		Assert.True(jelly == null);
	}

	[Fact]
	public void HatsGoOnTheHeadAtTheCharactersOffsetAndStackOnTheTopHat() {
		DraggableCharacter ann = null, bob = null;
		DraggableHat cap = null, beret = null, crown = null, worn = null;
		Scene.Room(() => {
			ann = Scene.Character("Ann", -2f, -3.4f);
			bob = Scene.Character("Bob", 3f, -3.4f);
			worn = Scene.Hat("Worn", 0f, 0f, Part(bob, "Head"));
			cap = Scene.Hat("Cap", 0f, -3f);
			cap.characters.Add("Ann");
			cap.specificOffsetFromCharacter.Add(new Vector2(0.1f, -0.05f));
			beret = Scene.Hat("Beret", 0.8f, -3f);
			crown = Scene.Hat("Crown", 1.6f, -3f);
		});
		Assert.Equal(new[] { worn.gameObject }, Of(bob).Hats);
		Assert.Equal(new Vector3(0f, 0.7f, -0.02f), worn.transform.localPosition);

		Vector3 head = Part(ann, "Head").position;
		Scene.Carry(cap, head + new Vector3(0f, 0.3f, 0f));
		Assert.Same(Part(ann, "Head"), cap.transform.parent);
		Assert.Equal(new Vector3(0.1f, 0.5f + 0.2f - 0.05f, -0.02f), cap.transform.localPosition);

		// dropped on the head, and then on the lowest hat, both go to the top of the stack
		Scene.Carry(beret, head + new Vector3(0f, 0.3f, 0f));
		Scene.Carry(crown, cap.transform.position);
		Assert.Same(cap.transform, beret.transform.parent);
		Assert.Same(beret.transform, crown.transform.parent);
		Assert.Equal(new[] { cap.gameObject, beret.gameObject, crown.gameObject }, Of(ann).Hats);

		Scene.Carry(crown, new Vector3(3f, -3f, 0f));
		Assert.Equal(2, Of(ann).Hats.Count);
		Assert.Same(beret.GetComponent<HatSurface>(), Of(ann).TopHatSurface());
	}

	[Fact]
	public void TappedAnimalPlaysOneOfItsSoundsWhileNoneIsPlaying() {
		DraggableAnimal dog = null;
		Scene.Room(() => {
			Scene.ItemClips("Dog1", "Dog2", "Dog3");
			dog = Scene.Item<DraggableAnimal>("Dog", 0f, -3f, 0.8f, 0.6f);
		});
		System.Func<int> barking = () => new[] { "Dog1", "Dog2", "Dog3" }.Count(Scene.Sounding);

		Scene.Tap(dog, 0.2f);
		Assert.Equal(1, barking());
		Scene.Tap(dog, 0.2f);
		Assert.Equal(1, barking());
		Scene.Wait(2f);
		Assert.Equal(0, barking());
		Scene.Tap(dog, 0.2f);
		Assert.Equal(1, barking());
	}

	[Fact]
	public void TappedComputerTypesButNotInAHandWhereItsTextHidesAndItFacesTheCharacter() {
		DraggableCharacter ann = null;
		DraggableComputer computer = null;
		Scene.Room(() => {
			Scene.ItemClips("computerPress0", "computerPress1", "computerPress2");
			ann = Scene.Character("Ann", -2f, -3.4f);
			computer = Scene.Item<DraggableComputer>("Computer", 2f, -3f, 0.8f, 0.6f);
			GameObject text = new GameObject("ComputerText");
			text.transform.parent = computer.transform;
			computer.textMesh = text.AddComponent<TextMesh>();
			text.AddComponent<Renderer>();
			computer.gameObject.AddComponent<AudioParams>();
		});
		System.Func<bool> typing = () => new[] { "computerPress0", "computerPress1", "computerPress2" }.Any(Scene.Sounding);
		Assert.Equal("x=1", computer.textMesh.text);

		Scene.Tap(computer, 0.2f);
		Assert.Equal("x=1 \ny", computer.textMesh.text);
		Assert.True(typing());

		Scene.Wait(2f);
		Scene.Carry(computer, Hand(ann, "Right"));
		Assert.False(computer.textMesh.gameObject.activeSelf);
		Assert.Equal(-1f, computer.transform.localScale.x, 2);
		Scene.Tap(computer, 0.2f);
		Assert.False(computer.textMesh.gameObject.activeSelf);
		Assert.Equal("x=1 \ny", computer.textMesh.text);
		Assert.False(typing());
	}

	[Fact]
	public void FlowerOpensAndClosesAtEachPickUpAndClockHandsStayInFrontOfItsFace() {
		DraggableFlower flower = null;
		DraggableClock clock = null;
		Scene.Room(() => {
			Scene.AddSprite("Graphics/Items/Flowers_hd/Flowers", "Flower", 0.3f, 0.8f);
			Scene.AddSprite("Graphics/Items/Flowers_hd/Flowers", "Flower_Open", 0.5f, 0.8f);
			flower = Scene.Item<DraggableFlower>("Flower", -2f, -3f, 0.3f, 0.8f);
			SpriteTextureLoader loader = flower.gameObject.AddComponent<SpriteTextureLoader>();
			loader.spritePath = "Graphics/Items/Flowers_SUFFIX/Flowers";
			loader.spriteName = "Flower";
			flower.gameObject.AddComponent<ToggleFlower>();
			clock = Scene.Item<DraggableClock>("Clock", 2f, -3f, 0.6f, 0.6f);
			Scene.Sprite(clock.transform, "HourHand", 0f, 0f, 0.05f, 0.2f);
			Scene.Sprite(clock.transform, "MinuteHand", 0f, 0f, 0.05f, 0.3f);
		});
		Scene.Carry(flower, new Vector3(-1f, -2.8f, 0f));
		Assert.Equal("Flower_Open", Scene.Shows(flower));
		Scene.Carry(flower, new Vector3(-2f, -2.8f, 0f));
		Assert.Equal("Flower", Scene.Shows(flower));

		foreach (float y in new[] { -3.4f, -2.7f }) {
			if (y != -3.4f) Scene.Carry(clock, new Vector3(2f, y, 0f));
			int face = clock.GetSortingOrder();
			Assert.Equal(Utilities.Instance.LayerOrderForPosition(clock.transform.position + new Vector3(0f, -0.3f, 0f)), face);
			Assert.Equal(new[] { face + 1, face + 2 }, clock.GetComponentsInChildren<SpriteRenderer>().Skip(1).Select(r => r.sortingOrder));
		}
	}

	[Fact]
	public void BalloonRestsOnItsColliderAndAFlashlightOnItsFixedHeight() {
		TabletopSurface table = null;
		BoxCollider2D box = null;
		DraggableBalloon balloon = null;
		DraggableFlashlight torch = null;
		Scene.Room(() => {
			table = Scene.Surface<TabletopSurface>("Table", null, 1f, 0f, 4f, 0.4f);
			balloon = Scene.Item<DraggableBalloon>("Balloon", -2f, -3f, 0.6f, 1.6f);
			box = balloon.GetComponent<BoxCollider2D>();
			box.size = new Vector2(0.6f, 0.6f);
			box.center = new Vector2(0f, 0.5f);
			torch = Scene.Item<DraggableFlashlight>("Torch", 2f, -3f, 0.8f, 0.3f);
		});
		Scene.Carry(balloon, new Vector3(0f, 0.8f, 0f), 1.5f, box.center);
		Scene.Carry(torch, new Vector3(2f, 0.8f, 0f));
		Assert.Same(table.transform, balloon.transform.parent);
		Assert.Same(table.transform, torch.transform.parent);
		// the balloon's bottom is its collider's centre less half its sprite's height; the torch counts 0.7 high
		Assert.Equal(0.2f - 0.5f + 0.8f, balloon.transform.position.y, 2);
		Assert.Equal(0.2f + 0.35f, torch.transform.position.y, 2);
	}

	[Fact]
	public void CharacterCarryingALitTorchLightsWhatItComesNear() {
		DraggableCharacter ann = null;
		DraggableItem cup = null;
		Scene.Room(() => {
			Scene.Lamp("RoomLamp", -4.5f, false);
			ann = Scene.Character("Ann", -3f, -3.4f);
			LightSource torch = Scene.Item<DraggableFlashlight>("Torch", 0f, 0f, 0.8f, 0.3f, Part(ann, "ArmRight")).gameObject.AddComponent<LightSource>();
			torch.transform.localPosition = new Vector3(0f, -0.4f, 0f);
			torch.lightBackground = false;
			torch.range = 3f;
			cup = Scene.Item("Cup", 4f, -3f, 0.4f, 0.5f);
		});
		Assert.Equal(Color.blue, cup.sprite.color);
		Scene.Carry(ann, new Vector3(3f, -3.4f, 0f), 1.5f, Body);
		Assert.Equal(Color.white, cup.sprite.color);
	}

	// What hands, a head, a hat, chairs, a toilet seat, a bed and a table take (SurfaceManager.SurfaceIsValidForItem):
	// the thing is carried onto the target and is taken when it rests there.
	[Theory]
	[InlineData("Baby", "Hand", true)]
	[InlineData("Cid", "Hand", false)]
	[InlineData("Baby", "BabysHand", false)]
	[InlineData("Plate", "SleepersHand", false)]
	[InlineData("Plate", "FullHand", false)]
	[InlineData("Plate", "Head", false)]
	[InlineData("Cap", "SleepersHead", false)]
	[InlineData("Plate", "Hat", false)]
	[InlineData("Dog", "Chair", true)]
	[InlineData("Plate", "Toilet", false)]
	[InlineData("Cid", "TakenChair", false)]
	[InlineData("Cid", "BabyChair", false)]
	[InlineData("Baby", "BabyChair", true)]
	[InlineData("Plate", "Bed", false)]
	[InlineData("Cid", "TakenBed", false)]
	[InlineData("Cid", "Table", false)]
	[InlineData("Cake", "Table", true)]
	[InlineData("Cake", "TableBehindAnn", false)]
	public void WhatEachSurfaceTakes(string thing, string target, bool taken) {
		DraggableItem item = null;
		Transform surface = null;
		Vector3 offset = Vector3.zero;	// where on the target the thing is let go
		Scene.Room(() => {
			DraggableCharacter ann = Scene.Character("Ann", -1f, -3.4f);
			Of(ann).isSleeping = target.StartsWith("Sleepers");
			string kind = target.Replace("Taken", "").Replace("Sleepers", "").Replace("Babys", "").Replace("Full", "").Replace("Baby", "");
			if (kind == "Hand") {
				DraggableCharacter holder = target == "BabysHand" ? Scene.Character<DraggableBaby>("Babe", 2f, -3.4f) : ann;
				surface = Part(holder, "ArmRight");
				if (target == "FullHand") Scene.Item("Spoon", 0f, 0f, 0.2f, 0.5f, surface).transform.localPosition = new Vector3(0f, -0.4f, 0f);
				if (!ann.GetComponent<Character>().isSleeping) offset = new Vector3(0f, -0.2f, 0f);
			}
			if (kind == "Head") {
				surface = Part(ann, "Head");
				offset = new Vector3(0f, thing == "Cap" ? 0.3f : 0f, 0f);
			}
			if (kind == "Hat") surface = Scene.Hat("Worn", 0f, 0f, Part(ann, "Head")).transform;
			if (kind.StartsWith("Table")) {
				surface = Scene.DrawnSurface<TabletopSurface>("Table", kind == "Table" ? 2.5f : -1f, -2.3f, 2f, 0.3f, 7800).transform;
				offset = new Vector3(0f, 0.2f, 0f);
			}
			if (kind == "Chair") surface = Scene.DrawnSurface<ChairSurface>(target, 2.5f, -1.5f, 1.2f, 0.3f, 7800).transform;
			if (kind == "Bed") surface = Scene.DrawnSurface<BedSurface>(target, 2.5f, -1.5f, 3f, 0.4f, 7800).transform;
			if (kind == "Toilet") surface = Scene.Toilet(2.5f, -1.35f).transform;
			if (kind == "Chair" || kind == "Toilet") offset = new Vector3(0.3f, 0f, 0f);
			if (target == "BabyChair") surface.GetComponent<ChairSurface>().onlyForBabies = true;
			if (target.StartsWith("Taken")) Scene.Character("Eve", 1.8f, -2f, surface);

			item = thing == "Cid" ? Scene.Character("Cid", 4f, -3.4f)
				: thing == "Baby" ? Scene.Character<DraggableBaby>("Baby", 4f, -3.4f)
				: thing == "Cap" ? Scene.Hat("Cap", 4f, -3f)
				: thing == "Dog" ? Scene.Item<DraggableAnimal>("Dog", 4f, -3f, 0.8f, 0.6f)
				: Scene.Item(thing, 4f, -3f, 0.6f, 0.3f);
			item.isEdible = thing == "Cake";
		});
		Scene.Wait(0.5f);
		// a character is let go with its hips (0.375 above the feet) there
		if (item is DraggableCharacter) Scene.Carry(item, surface.position + offset - new Vector3(0f, 0.375f, 0f), 1.5f, Body);
		else Scene.Carry(item, surface.position + offset);

		Assert.Equal(taken, item.transform.parent == surface);
	}
}
