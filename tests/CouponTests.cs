/*
 * Fills the coupon box of the package list and the address boxes of the invite popup, submits them
 * by message, and checks rewards, cleared boxes and localized error texts. Server replies come
 * later, so the tests use RunUntil to step frames until the expected state appears. Server.Stop
 * makes every later request end in NetworkError.
 */
using UnityEngine;
using Xunit;

public class CouponTests : GameTest
{
	/// <summary>
	/// Puts the box in the state its change event would leave it in, with UIInput.current naming
	/// it, before sending the handler message to the scene's object.
	/// </summary>
	private static void enter(BaseLogic scene, UIInput box, string handler, string text)
	{
		box.value = text;
		UIInput.current = box;
		scene.gameObject.SendMessage(handler);
	}

	[Fact]
	public void CouponRunsBothStagesAndGrantsItsRewards()
	{
		StartGame();
		PackageListScene shop = OpenPackageList();
		enter(shop, shop.CouponInput, "OnChangeCoupon", "POWERUP-PARCEL-2");
		shop.gameObject.SendMessage("OnSubmitCoupon");
		// The coupon is checked by the server, so frames run until the reward popup has loaded.
		RunUntil(() => Loaded(SceneList.PopupReceiveReward));

		InventoryManager inventory = BaseManager<InventoryManager>.Instance;
		Assert.Equal(1, inventory.getItemInPocket(InventoryManager.ItemList.Crane, false));
		Assert.Equal(1, inventory.getItemInPocket(InventoryManager.ItemList.Wings, false));
		Assert.Equal(string.Empty, shop.CouponInput.value);
		PopupReceiveRewardScene reward = Scene<PopupReceiveRewardScene>(SceneList.PopupReceiveReward);
		// The icon is checked after one frame; BtnOK then moves the popup on to the next reward's
		// icon.
		Frames(1);
		Assert.Equal("item_iconsmall1", reward.IconSprite.spriteName);
		reward.gameObject.SendMessage("BtnOK");
		Assert.Equal("item_iconsmall4", reward.IconSprite.spriteName);
	}

	[Fact]
	public void CouponErrorsShowTheirTexts()
	{
		GameManager game = StartGame();
		PackageListScene shop = OpenPackageList();
		enter(shop, shop.CouponInput, "OnChangeCoupon", "SHORT-CODE");
		shop.gameObject.SendMessage("OnSubmitCoupon");
		// Checked right after the submit, with no frames run, so this code is rejected within the
		// call itself.
		Assert.Equal(Localization.Get("CouponError"), shop.CouponErrorText.text);

		// Codes and expected error keys pair by index; null marks the one code that succeeds,
		// which is awaited through the coin count instead.
		string[] codes = { "UNKNOWN-CODE-1", "WELCOME-COINS-100", "LUCKY-MAGICFIND", "LUCKY-MAGICFIND" };
		string[] errors = { "CouponError", null, "CouponErrorOnceADay", "NetworkError" };
		for (int i = 0; i < codes.Length; i++)
		{
			if (i == 3)
				Server.Stop();
			// Clearing is needed because the text still holds CouponError from the short code, so
			// the wait for code 0 would otherwise pass at once.
			shop.CouponErrorText.text = string.Empty;
			enter(shop, shop.CouponInput, "OnChangeCoupon", codes[i]);
			shop.gameObject.SendMessage("OnSubmitCoupon");
			if (errors[i] == null)
				RunUntil(() => game.Coins == 100);
			else
				RunUntil(() => shop.CouponErrorText.text == Localization.Get(errors[i]));
		}
		// Still 100 coins: only the welcome code paid out, and the failed codes added nothing.
		Assert.Equal(100, game.Coins);
	}

	[Fact]
	public void InviteFriendsRefusesBadAddressesSendsClearsAndShowsErrors()
	{
		StartGame();
		PopupInviteFriendsScene invite = Open<PopupInviteFriendsScene>(SceneList.PopupInviteFriends, true);
		enter(invite, invite.TextBoxYouMail, "OnChangeYourMail", "ann@mail.org");
		enter(invite, invite.TextBoxHisMail, "OnChangeHisMail", "bob.mail.org");
		invite.gameObject.SendMessage("OnSubmitText");
		enter(invite, invite.TextBoxHisMail, "OnChangeHisMail", "bob@mail.org");
		invite.gameObject.SendMessage("OnSubmitText");
		// The friend's box emptying marks a successful send.
		RunUntil(() => invite.TextBoxHisMail.value.Length == 0);
		Assert.Equal(string.Empty, invite.TextBoxYouMail.value);
		Assert.Equal(string.Empty, invite.ErrorText.text);

		string[] friends = { "bob@mail.org", "bob@home", "cat@mail.org" };
		string[] errors = { "FriendInviteError2", "FriendInviteError1", "NetworkError" };
		for (int i = 0; i < friends.Length; i++)
		{
			if (i == 2)
				Server.Stop();
			// Your own address is entered again on each pass, because the successful send above
			// cleared it.
			enter(invite, invite.TextBoxYouMail, "OnChangeYourMail", "ann@mail.org");
			enter(invite, invite.TextBoxHisMail, "OnChangeHisMail", friends[i]);
			invite.gameObject.SendMessage("OnSubmitText");
			RunUntil(() => invite.ErrorText.text == Localization.Get(errors[i]));
			// A failed invite leaves the entered address in the box.
			Assert.Equal(friends[i], invite.TextBoxHisMail.value);
		}
	}
}
