/*
 * Tests the equipment views of the profile and fusion screens and the shop carousel, against a
 * player whose bag and equipment arrays start empty. Each test shows a screen through the screens
 * manager, drives drags and taps through Engine, and checks two things together: which slot a
 * DraggableItem sits under, and what the player's arrays hold, since the views write through to
 * them. Messages raised by the views are caught by listeners added to SMS and collected in one
 * shared list. Each test removes its listeners in a finally block, so later tests never receive
 * them, and ends by checking that Engine recorded no exceptions.
 */
using System.Collections.Generic;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Screens;
using RallaLia.DiceBreaker.Visual;
using SimpleMessageSystem;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    public class EquipmentViewsTests : System.IDisposable
    {
        /// <summary>
        /// A fresh data folder for each test instance; Dispose deletes it with its contents, so
        /// nothing a test writes there reaches the next one.
        /// </summary>
        private readonly string _data = TestGame.NewDataFolder();
        private readonly Player _player;
        /// <summary>
        /// Shared by every listener that Listen adds, so a count below includes every message type
        /// being listened to at that moment.
        /// </summary>
        private readonly List<Message> _messages = new List<Message>();

        /// <summary>
        /// The player of a new game, with the bag and equipment emptied, and the example's scenes.
        /// </summary>
        public EquipmentViewsTests()
        {
            _player = TestGame.StartInCore().GetPlayer();
            // Every slot becomes null, so the test's own dice are the only ones, and
            // first-empty-slot lookups start from index 0.
            System.Array.Clear(_player.Bag, 0, _player.Bag.Length);
            System.Array.Clear(_player.Equipment, 0, _player.Equipment.Length);
        }

        public void Dispose()
        {
            // Engine state is reset before the folder goes, so the next test instance starts a
            // game of its own.
            Engine.Reset();
            System.IO.Directory.Delete(_data, true);
        }

        private static EquipmentItem Die(ItemType type)
        {
            // All test dice share this name and level Lv1 and differ only in type; the tests
            // compare them by reference, not by content.
            return new EquipmentItem("default", type, ItemLevel.Lv1);
        }

        private static T Show<T>() where T : GameScreen
        {
            // One simulated second lets the navigation and its transition finish before the screen
            // is looked up; if the screen never appears, FindObjectOfType gives null.
            ScreensManager.Instance.NavigateTo(typeof(T));
            Engine.Run(1f);
            return Object.FindObjectOfType<T>();
        }

        private static DraggableItem ItemIn(Transform slot)
        {
            // Searches the slot and everything under it; gives null when the slot is empty.
            return slot.GetComponentInChildren<DraggableItem>();
        }

        private static void Drag(DraggableItem item, GameObject dropTarget)
        {
            // The start and end points are fixed; dropTarget names what the item is released over,
            // and null releases it over nothing.
            Engine.Drag(item.gameObject, new Vector2(100f, 100f), new Vector2(400f, 700f), dropTarget);
        }

        private uint Listen(MessageType type)
        {
            // Returns the id that must later be passed to SMS.RemoveListner; the handler appends
            // every message of this type to _messages.
            return SMS.AddListner(m => _messages.Add(m), type);
        }

        [Fact]
        public void DraggingADieBetweenBagAndEquipmentChangesThePlayersEquipment()
        {
            EquipmentItem life = Die(ItemType.stats_increase_life);
            EquipmentItem damage = Die(ItemType.stats_increase_damage);
            _player.Bag[0] = life;
            _player.Bag[1] = damage;
            // The profile screen's panels, filled from the player on its OnNavigateTo.
            PlayerProfileScreen profile = Show<PlayerProfileScreen>();
            EquipmentBag bag = profile.Bag;
            EquipmentEquiped equiped = profile.Equiped;
            // The bag view was filled from the player on navigation: slot 0 shows the same
            // instance and has a child object, which later drops and taps use as their target,
            // while equipped slot 2 starts empty.
            Assert.Same(life, ItemIn(bag.Slots[0]).Item);
            Assert.NotNull(ItemIn(bag.Slots[0]).transform.GetChild(0));
            Assert.Null(ItemIn(equiped.Slots[2]));
            uint changed = Listen(MessageType.EquipmentItemsChanged);
            uint selected = Listen(MessageType.EquipmentItemSelected);
            try
            {
                DraggableItem lifeView = ItemIn(bag.Slots[0]);
                Drag(lifeView, equiped.Slots[2].gameObject);
                // A drop on an empty equipped slot moves the die from bag 0 to equipment 2,
                // reparents the view to that slot at zero offset, and raises exactly one message.
                Assert.Same(life, _player.Equipment[2]);
                Assert.Null(_player.Bag[0]);
                Assert.Same(equiped.Slots[2], lifeView.transform.parent);
                Assert.Equal(Vector3.zero, lifeView.transform.localPosition);
                Assert.Single(_messages);

                // Dropped on the die already there (its model), the two swap places.
                Drag(ItemIn(bag.Slots[1]), lifeView.transform.GetChild(0).gameObject);
                // Swap trace: damage goes from bag 1 to equipment 2 and life from equipment 2 to
                // bag 1, and lifeView itself moves into bag slot 1; the whole swap adds only one
                // message, making two.
                Assert.Same(damage, _player.Equipment[2]);
                Assert.Same(life, _player.Bag[1]);
                Assert.Same(lifeView, ItemIn(bag.Slots[1]));
                Assert.Same(damage, ItemIn(equiped.Slots[2]).Item);
                Assert.Equal(2, _messages.Count);

                // Dropped on no slot (the panel, or nothing), it goes back to its own.
                Drag(lifeView, bag.gameObject);
                Drag(lifeView, null);
                // Neither drop changes the arrays or raises a message; the view snaps back to bag
                // slot 1 at zero offset.
                Assert.Same(bag.Slots[1], lifeView.transform.parent);
                Assert.Equal(Vector3.zero, lifeView.transform.localPosition);
                Assert.Same(life, _player.Bag[1]);
                Assert.Equal(2, _messages.Count);

                // A tap selects the die for DiceInfo.
                Engine.Click(lifeView.transform.GetChild(0).gameObject);
                // The tap's message is the third one, a selection whose SingleObjectMessage value
                // is the life die itself.
                Assert.Equal(3, _messages.Count);
                Assert.Equal(MessageType.EquipmentItemSelected, _messages[2].Type);
                Assert.Same(life, ((SingleObjectMessage)_messages[2]).GetValueAs<EquipmentItem>());
            }
            finally
            {
                SMS.RemoveListner(changed);
                SMS.RemoveListner(selected);
            }
            // Any exception that Engine recorded during the drags and taps fails the test here.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FusionSlotsHoldDiceOutsideTheBagUntilTheScreenReturnsThem()
        {
            EquipmentItem first = Die(ItemType.add_potion);
            EquipmentItem second = Die(ItemType.add_shield);
            // Using slots 3 and 5 leaves 0 to 2 empty, so the dice returned on leaving the screen
            // can be seen landing in the first empty slots and not in their old ones.
            _player.Bag[3] = first;
            _player.Bag[5] = second;
            DiceFusionScreen screen = Show<DiceFusionScreen>();
            EquipmentBag bag = screen.Bag;
            uint reorganized = Listen(MessageType.EquipmentItemsReorganized);
            try
            {
                DraggableItem firstView = ItemIn(bag.Slots[3]);
                Drag(firstView, screen.FusionSlotFirst);
                // A fusion slot takes the die out of the player's bag; the player's arrays have no
                // entry for fusion slots.
                Assert.Null(_player.Bag[3]);
                Assert.Same(first, screen.FusionSlotFirst.GetComponentInChildren<DraggableItem>().Item);

                // A die dropped on the occupied fusion slot sends the one there to its bag slot.
                Drag(ItemIn(bag.Slots[5]), firstView.gameObject);
                // Dropping on firstView, the die already in the first fusion slot, swaps them:
                // second takes the fusion slot and first goes to bag slot 5, where second came
                // from.
                Assert.Same(second, screen.FusionSlotFirst.GetComponentInChildren<DraggableItem>().Item);
                Assert.Same(first, _player.Bag[5]);
                // Once first moves to the second fusion slot, the bag is fully empty, so the first
                // empty index is 0.
                Drag(firstView, screen.FusionSlotSecond);
                Assert.Null(_player.Bag[5]);
                Assert.Equal(0, bag.GetFirstEmptySlotIndex());

                // Leaving the screen puts both back in the first empty bag slots.
                screen.OnNavigateFrom();
                // OnNavigateFrom is called directly; the first fusion slot's die (second) is
                // returned first, into slot 0, and then first, into slot 1, with the slot views
                // updated to match.
                Assert.Same(second, _player.Bag[0]);
                Assert.Same(first, _player.Bag[1]);
                Assert.Same(first, ItemIn(bag.Slots[1]).Item);
                Assert.Null(screen.FusionSlotFirst.GetComponentInChildren<DraggableItem>());
                Assert.Null(screen.FusionSlotSecond.GetComponentInChildren<DraggableItem>());
                Assert.NotEmpty(_messages);
            }
            finally
            {
                SMS.RemoveListner(reorganized);
            }

            // The fusion's steps: the merged die goes into the bag, the fused ones go.
            EquipmentItem merged = Die(ItemType.add_potion);
            // The bag's indexer writes through to the player: slots 0 and 1 are taken, so the
            // first empty index is 2, and the slot view shows the new die.
            bag[bag.GetFirstEmptySlotIndex()] = merged;
            Assert.Same(merged, _player.Bag[2]);
            Assert.Same(merged, ItemIn(bag.Slots[2]).Item);
            DraggableItem secondView = ItemIn(bag.Slots[0]);
            // DestroyItem clears the player's slot at once, but the view object goes only after a
            // frame step; Unity's overloaded == then reports the destroyed object as null.
            secondView.DestroyItem();
            Engine.Step(0.02f);
            Assert.Null(_player.Bag[0]);
            Assert.True(secondView == null);

            // With every slot filled, the lookups report none: -1 for the index and null for the
            // slot.
            for (int i = 0; i < Player.BAG_SLOTS; i++)
            {
                _player.Bag[i] = merged;
            }
            Assert.Equal(-1, bag.GetFirstEmptySlotIndex());
            Assert.Null(bag.GetFirstEmptySlot());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ACarouselTapOrDragMovesTheSelection()
        {
            // The shop's carousel: its items are in the scene when it wakes.
            ItemsCarusel carusel = Show<ShopScreen>().Carusel;
            // Copied once, in scene order, so the indexes below refer to the items that existed
            // before the episode is added.
            var items = new List<CaruselItem>(carusel.GetComponentsInChildren<CaruselItem>());
            GameObject go = carusel.gameObject;
            // On wake the first item is selected, and its name is small_box.
            Assert.Equal(0, carusel.SelectedIndex);
            Assert.Equal("small_box", carusel.SelectedItem.ItemName);

            var events = new List<string>();
            // The deselect handler records whether the selection was already cleared by the time
            // it runs.
            carusel.OnItemSelected += () => events.Add(carusel.SelectedItem.ItemName);
            carusel.OnItemDeselected += () => events.Add(carusel.SelectedItem == null ? "none" : "still selected");
            // A tap selects at once. Positions are counted in slots relative to the selected item
            // and settle over the following second: item 0 ends two slots to the left, at -2 times
            // SlotWidth in local x.
            Engine.Click(items[2].gameObject);
            Assert.Equal(2, carusel.SelectedIndex);
            Engine.Run(1f);
            Assert.Equal(0f, items[2].Position);
            Assert.Equal(-2f, items[0].Position);
            Assert.Equal(-2f * carusel.SlotWidth, items[0].transform.localPosition.x);

            // Dragging right by 1.4 slots lands on the nearest one, the middle one.
            Engine.Drag(items[0].gameObject, new Vector2(100f, 900f), new Vector2(100f + 1.4f * carusel.SlotWidth, 900f));
            // Trace: the earlier tap selected mega_box; the drag deselects with nothing left
            // selected, then selects large_box, because 1.4 slots to the right rounds to one slot,
            // moving from index 2 to index 1.
            Assert.Equal(new[] { "mega_box", "none", "large_box" }, events);
            Engine.Run(1f);
            Assert.Equal(0f, items[1].Position);

            // The boxes and episodes screens add their items, initialize and set the index.
            CaruselItem added = new GameObject("episode").AddComponent<CaruselItem>();
            // The added item is counted only after InitializeItems; as the fourth child it is
            // index 3.
            added.ItemName = "episode";
            added.transform.SetParent(go.transform, false);
            carusel.InitializeItems();
            carusel.SelectedIndex = 3;
            Assert.Same(go.transform.GetChild(3).GetComponent<CaruselItem>(), carusel.SelectedItem);
            // An index past the last item does not change the selection, which stays at 3.
            carusel.SelectedIndex = 9;
            Assert.Equal(3, carusel.SelectedIndex);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
