/*
 * Checks SaveData against text saved in PlayerPrefs: a round trip through Save, a new day clearing
 * today's best and drawing an unwon menu, unreadable data falling back to defaults, and coins kept
 * within 0 to 9999.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveDataTests
{
	public SaveDataTests()
	{
		// Each test gets a fresh data folder; parallel runs are switched off for the assembly
		// because this path is static.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pipe-tests", Guid.NewGuid().ToString());
	}

	[Fact]
	public void SavedDataLoadsBack()
	{
		SaveData data = new SaveData();
		data.mHighScore = 300;
		data.mDailyHighScore = 200;
		data.mGotMenu[1] = true;
		data.UpdateCoin(7);
		data.Save();

		SaveData loaded = new SaveData();

		Assert.Equal(300, loaded.mHighScore);
		Assert.Equal(200, loaded.mDailyHighScore);
		Assert.Equal(data.mTodayMenuIndex, loaded.mTodayMenuIndex);
		Assert.Equal(new bool[] { false, true, false, false, false }, loaded.mGotMenu);
		Assert.Equal(7, loaded.mCoinCount);
	}

	[Fact]
	public void NewDayClearsTodaysBestAndDrawsAMenuNotWon()
	{
		// The saved day is long past and menus 0, 1, 3 and 4 are won, so loading clears the daily
		// best, stamps today and draws 2, the only menu left.
		PlayerPrefs.SetString("savedata", "high_score,300\ndaily_high_score,200\nday_info,2000/01/01\ntoday_menu_index,0\nmenu,0\nmenu,1\nmenu,3\nmenu,4\n");

		SaveData data = new SaveData();

		Assert.Equal(300, data.mHighScore);
		Assert.Equal(0, data.mDailyHighScore);
		Assert.Equal(DateTime.Now.ToShortDateString(), data.mDayInfo);
		Assert.Equal(2, data.mTodayMenuIndex);

		data.mGotMenu[2] = true;
		data.mGotMenu[4] = false;
		data.ChangeTodayMenu();
		// With 2 won and 4 unwon, 4 is the only choice.
		Assert.Equal(4, data.mTodayMenuIndex);
	}

	[Fact]
	public void UnreadableDataFallsBackToDefaults()
	{
		PlayerPrefs.SetString("savedata", "high_score,300\ndaily_high_score,abc\n");

		SaveData data = new SaveData();

		// One bad field discards the whole save, even the valid high_score.
		Assert.Equal(0, data.mHighScore);
		Assert.Equal(0, data.mDailyHighScore);
		Assert.Equal(DateTime.Now.ToShortDateString(), data.mDayInfo);
	}

	[Fact]
	public void CoinsStayWithinZeroAnd9999()
	{
		SaveData data = new SaveData();

		data.UpdateCoin(-1);
		Assert.Equal(0, data.mCoinCount);

		data.UpdateCoin(10000);
		Assert.Equal(9999, data.mCoinCount);
	}
}
