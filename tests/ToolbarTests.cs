/*
 * Two item slots are filled, and one item is put down and taken back. An item's zoom view is also
 * opened from its slot.
 */
using UnityEngine;
using Xunit;

// The top toolbar's item slots, played in stage 7 (two items, one put down and taken back) and
// stage 4 (an item's zoom view with a gimmick in it).
public class ToolbarTests
{
	[Fact]
	public void ItemsFillSlotsLeaveWhenUsedAndComeBack()
	{
		Player p = Play.Scene("st7");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "tap Item0", "click TextClose", "click ItemBox0", "tap Box", "tap BoxUp0",
			"tap Item1", "click TextClose", "tap Box", "tap Item2", "click TextClose");
		// Items are listed in slot order.
		Assert.Equal(new[] { "item_st7_stone_s", "item_st7_chain_s" }, Play.Items);
		p.Run("click ItemBox2", "tap GoBtn1", "wait 1.2", "tap Swicth");
		Assert.False(Play.Get<SpriteRenderer>("Stone").enabled);
		p.Run("click ItemBox1", "click ItemBox0");
		// Selecting slot 0 after slot 1 leaves only slot 0 pushed, so only one slot can be
		// selected at a time.
		Assert.Equal(new[] { true, false }, new[] { Play.ToolT.ItemPushFlg[0], Play.ToolT.ItemPushFlg[1] });
		p.Run("tap Swicth");
		// Putting the stone down removes it, and the chain moves into the first slot.
		Assert.Equal(new[] { "item_st7_chain_s" }, Play.Items);
		Assert.False(Play.ToolT.ItemPushFlg[0]);
		p.Run("wait 0.6", "tap Swicth", "wait 0.8");
		// Taking the stone back puts it in front again.
		Assert.Equal(new[] { "item_st7_stone_s", "item_st7_chain_s" }, Play.Items);
		p.Run("click ItemBox1", "tap RaverBase", "click ItemBox0", "tap Swicth", "wait 0.6", "tap Swicth", "wait 0.8", "tap DoorClear", "wait 1");
		Assert.True(Play.Obj("Rectangle").activeSelf);
	}

	[Fact]
	public void SelectedSlotOpensTheItemView()
	{
		Player p = Play.Scene("st4");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap Item0", "click TextClose", "click ItemBox0");
		Assert.Null(Play.Obj("item_st4_sieve_s"));
		p.Run("click ItemBox0");
		// The first click selects the slot, and a second click opens the item view and hides the
		// arrows.
		Assert.NotNull(Play.Obj("item_st4_sieve_s"));
		Assert.Equal("item_st4_sieve_s", GM_Base.Instance.GimmicItemName);
		Assert.Null(Play.Obj("LeftBtn"));
		p.Run("click ItemUpClose");
		Assert.Null(Play.Obj("item_st4_sieve_s"));
		// Closing the view clears GimmicItemName and brings back the arrows.
		Assert.Equal(string.Empty, GM_Base.Instance.GimmicItemName);
		Assert.NotNull(Play.Obj("BottomBtn"));
	}
}
