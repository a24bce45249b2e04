// The title (with the film strips and the card gallery), the opening story and the ending,
// built as their scene files would hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

public static class Scenes
{
	static UISprite Fade(string name, GameObject parent = null)
	{
		UISprite fade = Widget<UISprite>(name, parent, 0f, 0f, -1f);
		fade.color = new Color(0f, 0f, 0f, 1f);
		return fade;
	}

	public static void Title(Player player)
	{
		Camera(" Main Camera", 0f, 0f, "MainCamera");
		Obj("AdManager").AddComponent<AdManager>();
		Title title = Obj("Title").AddComponent<Title>();
		Set(title, "FeadOutBG", Fade("FeadOutBG"));
		Set(title, "actpackage", Obj("ActPackage").AddComponent<ActPackage>());
		Set(title, "adescapebaner", Obj("AdEscapeBaner").AddComponent<AdEscapeBaner>());
		Set(title, "Logo", Widget<UI2DSprite>("Logo", null, 0f, 3f, 0f));
		GameObject texts = Obj("Texts", null, 0f, -1f);
		UI2DSprite[] text = new UI2DSprite[4];
		Transform[] pos = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			text[i] = Widget<UI2DSprite>("Text" + i, texts, i - 1.5f, -1f, 0f);
			text[i].enabled = false;
			text[i].transform.localRotation = Quaternion.Euler(0f, 0f, i % 2 == 0 ? 355f : 10f);
			pos[i] = Obj("TextPos" + i, texts, i - 1.5f, 0f).transform;
		}
		Set(title, "Texts", texts);
		Set(title, "Text", text);
		Set(title, "TextPos", pos);
		player.Button("MoreApp", Box(Obj("MoreApp", null, 2f, -3f)).gameObject, () => Singleton<AdManager>.Instance.MoreAppShow());
		player.Button("Start", Box(Obj("StartBtn", null, -2f, -4f)).gameObject, title.GoStage);
		player.Button("StageSelect", Box(Obj("StageSelectBtn", null, -1f, -4f)).gameObject, title.GoStageSelect);
		player.Button("Line", Box(Obj("LineBtn", null, 0f, -4f)).gameObject, title.BtnLinePush);
		player.Button("RPG", Box(Obj("RPGBtn", null, 1f, -4f)).gameObject, title.GoRPG);

		TitleEfect efect = Obj("TitleEfect").AddComponent<TitleEfect>();
		foreach (string row in new[] { "FilmT", "FilmC", "FilmB" })
			Set(efect, row, new[] { Obj(row + "0", efect.gameObject, -280f, 0f), Obj(row + "1", efect.gameObject, 280f, 0f) });

		// The gallery: its cards and pictures are seen through PictureCamera, away from the title, and
		// a card is tapped under the name that MoviePopUp.Update looks for. The movie is an ad service
		// and isn't rebuilt: the Movie button grants the card at once, as the movie's end does.
		MoviePopUp movie = Obj("MoviePopUp").AddComponent<MoviePopUp>();
		movie.MoviePopUpObj = movie.gameObject;
		player.Button("Gallery", Box(Obj("GalleryBtn", null, 2f, -4f)).gameObject, movie.MoviePopUpOn);
		player.Button("GalleryClose", Box(Obj("GalleryCloseBtn", movie.gameObject, 2f, 4f)).gameObject, movie.MoviePopUpOff);
		movie.MovieAllCollider = Obj("MovieAllCollider", movie.gameObject, 0f, 0f, 1f);
		movie.MovieAllCollider.AddComponent<BoxCollider>().enabled = false;
		movie.CardSprite = new tk2dSprite[3];
		for (int i = 0; i < 3; i++)
		{
			movie.CardSprite[i] = Widget<tk2dSprite>("picture_" + (i + 1), movie.gameObject, 99f + i, 2f, 0f);
			movie.CardSprite[i].gameObject.AddComponent<BoxCollider>().enabled = false;
		}
		movie.PictureCamera = Camera("PictureCamera", 100f, 0f);
		movie.PicturePopUpCamera = Camera("PicturePopUpCamera", 200f, 0f);
		movie.PictureUpObj = Obj("PictureUp", movie.gameObject, 100f, 0f, 0f, null, false);
		player.Button("PictureClose", Box(Obj("PictureCloseBtn", movie.PictureUpObj, 2f, -2f)).gameObject, movie.PictureUpOff);
		movie.PictureObj = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			movie.PictureObj[i] = Obj("picture_" + (i + 1), movie.PictureUpObj, i - 1f, 0f, 0f, null, false);
			movie.PictureObj[i].AddComponent<BoxCollider>();
		}
		movie.PicturePopUpObj = Obj("PicturePopUp", movie.gameObject, 200f, 0f, 0f, null, false);
		player.Button("PopUpClose", Box(Obj("PopUpCloseBtn", movie.PicturePopUpObj, 2f, -2f)).gameObject, movie.PicturePopUpOff);
		movie.MovieBtn = Widget<tk2dSprite>("MovieBtn", movie.gameObject, 0f, -3f, 0f);
		player.Button("Movie", Box(movie.MovieBtn.gameObject).gameObject, movie.CardGetAction);
		player.State(() => new List<KeyValuePair<string, string>>
		{
			Pair("gallery", movie.gameObject.activeSelf ? "shown" : "hidden"),
			Pair("cards", string.Join(", ", movie.CardSprite.Where(c => c.GetComponent<Collider>().enabled).Select(c => c.name).DefaultIfEmpty("-"))),
			Pair("picture", string.Join(", ", movie.PictureObj.Where(o => o.activeInHierarchy).Select(o => o.name).DefaultIfEmpty("-"))),
		});
	}

	// The opening story and the ending share their page layout.
	static GameObject Pages(Player player, MonoBehaviour story, int pages)
	{
		Camera(" Main Camera", 0f, 0f, "MainCamera");
		Obj("AdManager").AddComponent<AdManager>();
		GameObject fead = Obj("Fead");
		Set(story, "Fead", fead);
		Set(story, "FeadOutBG", Fade("FeadOutBG", fead));
		UI2DSprite picture = Widget<UI2DSprite>("Picture", null, 0f, 1f, 0f);
		UI2DSprite text = Widget<UI2DSprite>("Text", null, 0f, -2f, 0f);
		Sprite[] pictures = Art(story.GetType().Name + "_picture_", pages);
		Sprite[] texts = Art(story.GetType().Name + "_text_", pages);
		picture.sprite2D = pictures[0];
		text.sprite2D = texts[0];
		Set(story, "Picture", picture);
		Set(story, "Text", text);
		Set(story, "PictureSprite", pictures);
		Set(story, "TextSprite", texts);
		UISprite next = Widget<UISprite>("NextBtn", null, 2f, -4f, 0f);
		Box(next.gameObject);
		Set(story, "BottomBtn", next);
		player.Button("Next", next.gameObject, () => story.SendMessage("Next"));
		player.State(() => new List<KeyValuePair<string, string>>
		{
			Pair("page", Get(story, "NextCnt").ToString())
		});
		return story.gameObject;
	}

	public static void Op(Player player)
	{
		Pages(player, Obj("OP").AddComponent<OP>(), 4);
	}

	public static void Result(Player player)
	{
		Result result = Obj("Result").AddComponent<Result>();
		Pages(player, result, 3);
		Set(result, "EndBG", Widget<UI2DSprite>("EndBG", null, 0f, 0f, 1f));
		GameObject choice = Obj("Choice", null, 0f, 0f, -0.5f);
		GameObject review = Obj("ReviewText", null, 0f, 0f, -0.5f, null, false);
		GameObject report = Obj("ReportText", null, 0f, 0f, -0.5f, null, false);
		Set(result, "TextObj", new[] { choice, review, report });
		BoxCollider2D goText1 = Box(Obj("GoText1", choice, 0f, 1f), false);
		BoxCollider2D goText2 = Box(Obj("GoText2", choice, 0f, -1f), false);
		Set(result, "GoText", new Collider2D[] { goText1, goText2 });
		player.Button("GoText1", goText1.gameObject, result.GoText1);
		player.Button("GoText2", goText2.gameObject, result.GoText2);
		player.Button("Review", Box(Obj("ReviewBtn", review, -1f, -1f)).gameObject, result.ReviewPush);
		player.Button("End", Box(Obj("EndBtn", review, 1f, -1f)).gameObject, result.GoEnd);
		player.Button("Report", Box(Obj("ReportBtn", report, -1f, -1f)).gameObject, result.ReportPush);
		player.Button("End", Box(Obj("EndBtn", report, 1f, -1f)).gameObject, result.GoEnd);
		UI2DSprite home = Widget<UI2DSprite>("HomeBtn", null, 0f, -3f, 0f);
		home.color = new Color(1f, 1f, 1f, 0f);
		Box(home.gameObject, false);
		Set(result, "HomeBtn", home);
		player.Button("Home", home.gameObject, () => result.SceneChange("Title"));
		Set(result, "Texts", new[] { Widget<UI2DSprite>("EndText0", null, -1f, 3f, 0f), Widget<UI2DSprite>("EndText1", null, 1f, 3f, 0f) });
		Set(result, "Logos", new[] { Widget<UI2DSprite>("Logo0", null, 0f, 4f, 0f) });
		player.Button("Line", Box(Obj("LineBtn", null, -2f, -5f)).gameObject, result.BtnLinePush);
		player.Button("Tweet", Box(Obj("TweetBtn", null, -1f, -5f)).gameObject, result.BtnTweetPush);
	}
}
