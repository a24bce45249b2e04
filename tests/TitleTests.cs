/*
 * Drives the Title scene: its timed intro and banners, film strips, Start, StageSelect, share
 * links and the gallery's movie cards and pictures. The Player advances time with Wait or "wait"
 * steps, and the tests check state between steps.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void IntroShowsTextsThenBanners()
	{
		Player p = Play.Scene("Title");
		Play.Get<ActPackage>("ActPackage").Enabled = true;
		Assert.False(Play.Get<UI2DSprite>("Text0").enabled);
		// Text0 appears at 0.4 s, and the escape banner is created by 4.9 s.
		p.Wait(0.4f);
		Assert.True(Play.Get<UI2DSprite>("Text0").enabled);
		Assert.False(Play.Get<AdEscapeBaner>("AdEscapeBaner").Created);
		p.Wait(4.5f);
		Assert.True(Play.Get<AdEscapeBaner>("AdEscapeBaner").Created);
		Assert.Contains("下段バナー", Play.Ads.Banners);
		Assert.True(Play.Get<ActPackage>("ActPackage").Shown);
		// Text0 ends its intro with no rotation, compared to 3 decimals.
		Assert.Equal(0f, Play.Get<UI2DSprite>("Text0").transform.eulerAngles.z, 3);
		Assert.Null(Play.Obj("FeadOutBG"));
	}

	[Fact]
	public void AdsOffHidesMoreApp()
	{
		Play.Scene("Title", "adenable", "adoff");
		Assert.Null(Play.Obj("MoreApp"));
	}

	[Fact]
	public void StartFadesIntoTheOpeningOnce()
	{
		Player p = Play.Scene("Title");
		// The second Start is ignored, and Op loads only after 1.1 s in total.
		p.Run("click Start", "wait 0.5", "click Start");
		Assert.Equal("Title", Application.loadedLevelName);
		p.Wait(0.6f);
		Assert.Equal("Op", Application.loadedLevelName);
	}

	[Fact]
	public void ShareAndRpgOpenTheirAddresses()
	{
		Player p = Play.Scene("Title");
		p.Run("prefs lineurl http://x.example/a b", "click Line", "click RPG");
		Assert.StartsWith("http://line.me/R/msg/text/?%e8%84%b1", Application.OpenedURLs[0]);
		// The lineurl pref is sent URL-encoded in lowercase, with the space as "+".
		Assert.Contains("http%3a%2f%2fx.example%2fa+b", Application.OpenedURLs[0]);
		Assert.Equal("http://bit.ly/1RAYmla", Application.OpenedURLs[1]);
	}

	[Fact]
	public void StageSelectStopsThePlayer()
	{
		Player p = Play.Scene("Title");
		p.Run("click StageSelect", "wait 1.2");
		Assert.Equal("StageSelect", Application.loadedLevelName);
		Assert.True(p.Stopped);
	}

	[Fact]
	public void FilmStripsScrollInALoop()
	{
		Player p = Play.Scene("Title");
		p.Wait(2.5f);
		float half = Play.Obj("FilmC0").transform.localPosition.y;
		// The film strip moves in a loop: about 160 at 2.5 s, then back near 0 by 5.1 s.
		Assert.InRange(half, 140f, 180f);
		p.Wait(2.6f);
		Assert.InRange(Play.Obj("FilmC0").transform.localPosition.y, 0f, 20f);
		Assert.Equal(-280f, Play.Obj("FilmT0").transform.localPosition.x);
	}

	[Fact]
	public void GalleryUnlocksCardsAndOpensPictures()
	{
		Player p = Play.Scene("Title");
		MoviePopUp movie = Player.FindAll<MoviePopUp>();
		// picture_2 can't be opened before any card is unlocked.
		p.Run("click Gallery", "tap picture_2");
		Assert.False(movie.PictureUpObj.activeSelf);
		// Each Movie click unlocks the next card and its picture.
		p.Run("click Movie");
		Assert.Equal("movie_card_1", movie.CardSprite[0].CurrentSprite);
		Assert.True(movie.PictureObj[0].activeSelf);
		p.Run("click PopUpClose", "click PictureClose", "click Movie", "click Movie");
		Assert.True(movie.CardSprite[2].GetComponent<Collider>().enabled);
		Assert.True(movie.PictureObj[2].activeSelf);
		p.Run("click PopUpClose", "click PictureClose");
		Assert.False(movie.PictureUpObj.activeSelf);
		p.Run("tap picture_2");
		// picture_2 maps to PictureObj[1]; its collider turns off while the popup is open.
		Assert.True(movie.PictureObj[1].activeSelf);
		Assert.False(movie.PictureObj[1].GetComponent<Collider>().enabled);
		Assert.True(movie.PicturePopUpObj.activeSelf);
		p.Run("click GalleryClose");
		Assert.False(movie.gameObject.activeSelf);
	}
}
