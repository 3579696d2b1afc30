/*
 * Loads and stores the player's records as name,value text lines in the PlayerPrefs key savedata.
 * The constructor parses that text, rolls the daily fields over when the stored date string
 * differs from today's short date, and on missing data or a parse error falls back to fresh
 * values. Save writes the same format back. Obtained menus are kept as one menu line per index,
 * and today's menu is drawn at random from those not yet obtained.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;

public class SaveData
{
    public int mHighScore;
    public int mDailyHighScore;
    public string mDayInfo;
    public int mTodayMenuIndex;
    public int mCoinCount;

    public bool[] mGotMenu;

    private String mSaveFile;

    public SaveData()
    {

		mGotMenu = new bool[MenuData.MENU_NAMES.Length];

		mSaveFile = Application.persistentDataPath + "/savedata.dat";

		String strbuf = PlayerPrefs.GetString("savedata", null);


		try
		{
			if (strbuf != null)
			{
				StringReader reader = new StringReader(strbuf);

				string buffer = null;

				while (true)
				{
					buffer = reader.ReadLine();

					if (buffer == null)
						break;

					// Split into at most two parts, so a value may itself contain commas.
					string[] words = buffer.Split(new char[] { ',' }, 2);

					if (words.Length == 2)
					{
						switch (words[0])
						{
							case "daily_high_score":
								mDailyHighScore = int.Parse(words[1]);
								break;
							case "high_score":
								mHighScore = int.Parse(words[1]);
								break;
							case "day_info":
								mDayInfo = words[1];
								break;
							case "today_menu_index":
								mTodayMenuIndex = int.Parse(words[1]);
								break;
							case "menu":
								// Indexes at or above the menu count are skipped; a negative one
								// throws and lands in the catch below.
								if (int.Parse(words[1]) < mGotMenu.Length)
									mGotMenu[int.Parse(words[1])] = true;
								break;
                            case "coin_count":
                                mCoinCount = int.Parse(words[1]);
                                break;
						}
					}
				}

				reader.Close();

				//データがここから今日のもにかわったらいろいろ更新
				if(this.mDayInfo != System.DateTime.Now.ToShortDateString())
				{
					this.mDayInfo = System.DateTime.Now.ToShortDateString();
					this.mDailyHighScore = 0;
					this.mTodayMenuIndex = GetNotGotMenuIndex();
				}


			}
			else
			{
				//ないよ
				mDayInfo = System.DateTime.Now.ToShortDateString();
				mDailyHighScore = 0;
				mHighScore = 0;
				mTodayMenuIndex = GetNotGotMenuIndex();
			}
		}
		catch
		{
			//ないよ
			mDayInfo = System.DateTime.Now.ToShortDateString();
			// Fields parsed before the failure, such as obtained menus and coins, keep their
			// values.
			mDailyHighScore = 0;
			mHighScore = 0;
			mTodayMenuIndex = GetNotGotMenuIndex();
		}
	}

	public void Save()
	{
		StringBuilder strbuild = new StringBuilder();
		TextWriter writer = new StringWriter(strbuild);

		writer.WriteLine("high_score," + mHighScore);
		writer.WriteLine("daily_high_score," + mDailyHighScore);
		writer.WriteLine("day_info," + this.mDayInfo);
		writer.WriteLine("today_menu_index," + mTodayMenuIndex);
	    writer.WriteLine("coin_count," + mCoinCount);
		
		for(int i = 0; i < mGotMenu.Length; ++i)
		{
			if(mGotMenu[i])
				writer.WriteLine("menu," + i);
		}

		//保存
	    {
		    PlayerPrefs.SetString("savedata", strbuild.ToString());
			
		    //勝手にですが
		    PlayerPrefs.Save();

		    writer.Close();
	    }
	}


    public void UpdateCoin(int update)
    {
        // The result is clamped to 0 through 9999.
        mCoinCount += update;

        //オーバーフロー対策
        if(mCoinCount < 0)
        {
            mCoinCount = 0;
        }
        else if(mCoinCount > 9999)
        {
            mCoinCount = 9999;
        }
    }

	//まだゲットしてないメニューをとってきて番号をかえしマース
	private int GetNotGotMenuIndex()
	{
		int remain = 0;

		//残り何種類か数えて
		for (int i = 0; i < this.mGotMenu.Length; ++i)
		{
			if (!mGotMenu[i])
				remain++;
		}

		//一つでも残ってたら返す
		if (remain > 0)
		{
			// For example obtained {T,F,T,F} gives buffer {1,3}; when every menu is obtained, any
			// index can come back.
			int[] buffer = new int[remain];
			int counter = 0;

			//残りのメニュー番号をバファーに保存して
			for (int i = 0; i < this.mGotMenu.Length; ++i)
			{
				if (!mGotMenu[i])
				{
					buffer[counter] = i;
					counter++;
				}
			}

			//返した
			return buffer[UnityEngine.Random.Range(0, buffer.Length)];
		}

		//一個もないのか...
		return UnityEngine.Random.Range(0, mGotMenu.Length);
	}

	//今日のメニューを再抽選する
	public void ChangeTodayMenu()
	{
		this.mTodayMenuIndex = GetNotGotMenuIndex();
	}
}
