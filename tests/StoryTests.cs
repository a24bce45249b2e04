/*
 * Plays the opening "Op" and the ending "Result" scenes page by page with Next clicks and waits.
 * It checks pictures, button states, saved prefs, opened URLs and the scene that follows.
 */
using UnityEngine;
using Xunit;

public class StoryTests
{
	[Fact]
	public void OpeningPagesLeadToStageOne()
	{
		Player p = Play.Scene("Op");
		p.Run("wait 1.2", "click Next");
		// Next is disabled right after a click, while the page changes.
		Assert.False(Play.Get<Collider2D>("NextBtn").enabled);
		p.Run("click Next", "wait 3.1");
		Assert.Equal("OP_picture_1", Play.Get<UI2DSprite>("Picture").sprite2D.name);
		p.Run("click Next", "wait 3.1", "click Next", "wait 3.1", "click Next", "wait 1.1");
		// The last page loads stage 1.
		Assert.Equal("st1", Application.loadedLevelName);
	}

	[Fact]
	public void EndingChoicesFadeInHome()
	{
		Player p = Play.Scene("Result");
		p.Run("wait 1.2", "click Next", "wait 3.1", "click Next", "wait 3.1", "click GoText1");
		Assert.Null(Play.Obj("ReviewText"));
		p.Run("click Next", "wait 2.1", "click GoText1", "click Review");
		Assert.Equal("Fin", PlayerPrefs.GetString("ReviewFin"));
		p.Run("click Home");
		// Home is ignored until the page's 2.1 s fade has ended.
		Assert.Equal("Result", Application.loadedLevelName);
		p.Run("wait 2.1", "click Home", "wait 0.6");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void EndingReportAndEnd()
	{
		Player p = Play.Scene("Result");
		p.Run("wait 1.2", "click Next", "wait 3.1", "click Next", "wait 3.1", "click Next", "wait 2.1", "click GoText2", "click Report");
		Assert.Equal("mailto:bugreport@mail.example?subject=%e6%b5%b7%e5%ba%95%e7%a5%9e%e6%ae%bf%e3%81%8b%e3%82%89%e3%81%ae%e8%84%b1%e5%87%ba%ef%bc%9a%e4%b8%8d%e5%85%b7%e5%90%88%e5%a0%b1%e5%91%8aver102", Application.OpenedURLs[0]);
		Assert.Null(Play.Obj("ReportText"));
		p.Run("wait 2.1");
		// After the report, the logo is fully opaque and Home is enabled.
		Assert.Equal(1f, Play.Get<UI2DSprite>("Logo0").color.a);
		Assert.True(Play.Get<Collider2D>("HomeBtn").enabled);
	}
}
