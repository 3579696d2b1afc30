/*
 * Owns the 5 by 7 board of pipe tiles and runs the round: it builds the board, traces water from
 * the top-right tile's right side to the bottom edge, scores each connection and refills the
 * board. Update works in stages. mIsPipelineUpdate triggers a trace, and a success sets
 * mIsCompleteLocked, which waits for all completion particles to die. Removed tiles are then
 * thrown and columns packed, and mIsCompleteAnimationFinished waits for every tile to land before
 * unlocking and tracing again. Tiles call UpdatedPipeline after clicks, Timer calls EndTimer, and
 * OnPrintResult shows results and saves.
 */
using UnityEngine;
using UnityEngine.UI;


public class PipelineRole : MonoBehaviour {

	public const int COUNT_X = 5;
    public const int COUNT_Y = 7;

	public Vector2 mLBPos;
	public Vector2 mSpaceSize;

	/// <summary>
	/// Indexed [x, y]: x is the column from the left and y the row from the bottom, matching world
	/// positions mLBPos plus mSpaceSize times the index.
	/// </summary>
	private PipelineController[,] mPipes = new PipelineController[COUNT_X, COUNT_Y];

	/// <summary>
	/// 0 for cells the last trace did not reach; otherwise the recursion depth at which it reached
	/// them, used to stagger effects.
	/// </summary>
	private int[,] mChecked = new int[COUNT_X, COUNT_Y];

	private bool mIsPipelineUpdate = false;

	public Text mUIScore;
	public int mScore = 0;
	public int mStamp = 0;

	public float mCompleteAnimationDelay;

	public GameObject mOriginalBlock;
	public GameObject mDummyBlock;
	public int mDummyCenterIndex;

	private bool mIsCompleteLocked = false;
	private bool mIsCompleteAnimationFinished = false;

	public GameObject mResult;

	public Sprite mDummyPipeSprite;
	public Sprite mDummyLeftSprite;
	public Sprite mDummyRightSprite;
	public Sprite mDummyCenterSprite;

	public Timer mTimer;
	
	// Use this for initialization
	void Start ()
    {
        // Held true while the first board is built so no initial tile rolls a coin, then cleared
        // at the end of Start.
        PipelineController.mIsCoinGenerated = true;
		mScore = 0;
		mStamp = 0;

        mSaveData = new SaveData();

		for (int x = 0; x < COUNT_X; ++x) 
		{
			for (int y = 0; y < COUNT_Y; ++y) 
			{
				GameObject clone = (GameObject)Instantiate(mOriginalBlock);

				mPipes[x, y] = clone.GetComponent<PipelineController>();
				mPipes[x, y].SetPos(new Vector3(mLBPos.x + mSpaceSize.x * x, mLBPos.y + mSpaceSize.y * y, 0));
				mPipes[x, y].Init();
				mPipes[x, y].SetLock(true);

				clone.SetActive(true);
			}
		}

		for (int x = 0; x < COUNT_X; x++)
		{
			GameObject clone = (GameObject)Instantiate(mDummyBlock);
			// The dummy row sits at row -1, just below the bottom edge where water leaves the
			// board.
			clone.transform.position = new Vector3(mLBPos.x + mSpaceSize.x * x, mLBPos.y + mSpaceSize.y * -1, clone.transform.position.z);

			SpriteRenderer sprite = clone.GetComponent<SpriteRenderer>();

			if (x == 0) sprite.sprite = mDummyLeftSprite;
			else if (x == COUNT_X - 1) sprite.sprite = mDummyRightSprite;
			else if (x == mDummyCenterIndex) sprite.sprite = mDummyCenterSprite;
			else sprite.sprite = mDummyPipeSprite;

			clone.SetActive(true);
		}

		mDummyBlock.SetActive(false);
		mOriginalBlock.SetActive(false);

		// Today's menu name goes to the stamp card, which shows it only if that menu was already
		// obtained, and to the cut-in.
		string todayMenu = MenuData.MENU_NAMES[mSaveData.mTodayMenuIndex];

		mStampCard.SetMenu(mSaveData.mGotMenu[mSaveData.mTodayMenuIndex], todayMenu);
		mStampCard.SetStampCount(mStamp);
		mStampCard.FlipCard();

		mTodayCutin.SetMenuName(todayMenu);

		PipelineController.mIsCoinGenerated = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//escapeでタイトルへ戻る
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
		{
			Application.LoadLevel("gamescene2");
		}

		// After removal, waits until every tile has reached its target Y, then unlocks, requests a
		// fresh trace so refilled tiles can score in a chain, and restores timer, card and
		// character.
		if (this.mIsCompleteAnimationFinished)
		{
			bool end = true;

			for (int x = 0; x < COUNT_X; ++x)
			{
                for (int y = 0; y < COUNT_Y; ++y)
			    {
					if (!this.mPipes[x, y].IsEndGotoY())
					{
						end = false;
						break;
					}
			    }
			}

			if (end) 
			{
				this.mIsCompleteAnimationFinished = false;

				for (int x = 0; x < COUNT_X; ++x)
				{
				    for(int y = 0; y < COUNT_Y; ++y)
					{
						this.mPipes[x, y].SetLock(false);
					}
				}

				this.mIsPipelineUpdate = true;

				//タイマー再開
				this.mTimer.ResumeTimer();

				//スタンプカードをうらがえす
				mStampCard.FlipCard();

				//カナデをノーマル状態に戻す
				mKanade.SetBaseSurface();
			}
		}
		else if (this.mIsCompleteLocked)
		{
			// After a scoring trace, waits until no tile's completion particles are alive.
			bool end = true;

			for (int x = 0; x < COUNT_X; ++x) 
			{
		        for (int y = 0; y < COUNT_Y; ++y)
		        {
				    if (this.mPipes[x, y].IsEndAnimation())
				    {
					    end = false;
					    break;
				    }
			    }
            }


			if (end)
			{
				this.mIsCompleteAnimationFinished = true;
				this.mIsCompleteLocked = false;



				for (int x = 0; x < COUNT_X; ++x)
				{
				    for(int y = 0; y < COUNT_Y; ++y)
					{
						// Every cell the trace marked leaves the grid and is thrown by physics; a
						// trigger leaving the screen later destroys it through OnOutOfScreen.
						if(mChecked[x, y] != 0)
						{
							//消えたブロック描くのやめる
							this.mPipes[x, y].ResumeRigidBody();
							this.mPipes[x, y] = null;
						}
					}
				}
				
				//列を詰める処理
				for (int x = 0; x < COUNT_X; ++x)
				{
		            // Scanning each column bottom-up fills every gap with the nearest tile above,
		            // which slides down, so order is kept; with rows 1 and 2 removed, row 3 moves
		            // to 1 and row 4 to 2.
		            for (int y = 0; y < COUNT_Y; ++y) 
					{
						//消えて抜けてるとこを
						if (this.mPipes[x, y] == null)
						{
							bool foundBlock = false;

							//見つかるまでループ掘る
							for(int searchY = y + 1; searchY < COUNT_Y; ++searchY)
							{
								//ヌルじゃなかったら持ってきて連れてきて引き出して
								if(this.mPipes[x, searchY] != null)
								{
									foundBlock = true;

									this.mPipes[x, y] = this.mPipes[x, searchY];
									this.mPipes[x, searchY] = null;

									this.mPipes[x, y].GotoY(GetBlockY(y));
									
									break;
								}
							}

							//なかった！新しいブロック作りゃいいじゃねぇ
							if(!foundBlock)
							{
								// With nothing above, a new tile starts 7 units above its slot and
								// falls; SetPos comes before GotoY because SetPos also resets the
								// target.
								GameObject clone = (GameObject)Instantiate(mOriginalBlock);
								
								this.mPipes[x, y] = clone.GetComponent<PipelineController>();
								
								//上から降ってくるかンジ
								this.mPipes[x, y].SetPos(new Vector3(mLBPos.x + mSpaceSize.x * x, mLBPos.y + mSpaceSize.y * y + 7, 0));
								this.mPipes[x, y].GotoY(GetBlockY(y));
								this.mPipes[x, y].Init();
								this.mPipes[x, y].SetLock(true);
								
								clone.SetActive(true);
							}
						}
					}
				}

				mStampCard.SetStampCount(mStamp);

				// A count of 0 here means the sixth connection just reset the card, so the chance
				// effect stops.
				if(mStamp == 0)
				{
					//パーティクル止めて
					mChanceParticle.emissionRate = 0;
				}
			}
		}

		//更新

		if (mIsPipelineUpdate) 
		{
			mIsPipelineUpdate = false;

			// Water enters the top-right tile through its right side.
			int fromX = COUNT_X - 1;
			int fromY = COUNT_Y - 1;

            //更新前にいつものおまじない的なことをやる
            for (int x = 0; x < COUNT_X; ++x) 
			{
		        for (int y = 0; y < COUNT_Y; ++y) 
		        {
					// Cleared before each trace because IsCheckableIndex treats any nonzero cell
					// as visited.
					mChecked[x, y] = 0;
                }
            }

			// The short-circuit skips the trace when the entry tile has no right opening, leaving
			// every cell 0 and the board dry.
			bool isOutGoal = this.mPipes[fromX, fromY].IsCanIn(Direction.Right) && SearchRecursive(fromX, fromY, Direction.Right, 1);

			if(isOutGoal)
			{
				mIsCompleteLocked = true;
				
				int countComplete = 0;

				mTimer.PauseTimer();

				//水濡れ対象のブロックをきらきらさせる
				for (int x = 0; x < COUNT_X; ++x) 
				{
		            for (int y = 0; y < COUNT_Y; ++y) 
					{
						if(mChecked[x, y] != 0)
						{
							// Deeper cells start later: the delay is mCompleteAnimationDelay times
							// the cell's depth.
							this.mPipes[x, y].Complete(this.mCompleteAnimationDelay * mChecked[x, y]);

                            if (this.mPipes[x, y].IsCoin())
                            {
                                mSaveData.UpdateCoin(1);
                            }

                            countComplete++;
						}

						// Every tile is locked, not only the wet ones, until the landing stage
						// unlocks them.
						this.mPipes[x, y].SetLock(true);
					}
				}

				// For example 12 wet tiles give 100 + 12 * 5 = 160 points, or 480 when this
				// connection completes the card.
				int gotScore = 100;

                //ブロック1つにつき+5点ずつ増えていく
                gotScore += countComplete * 5;

                // mStamp counts connections on the current card; after this increment 5 starts the
                // chance effect and 6 wins today's menu, triples the score and resets the card to
                // 0.
                mStamp++;

                //ここでインクリメント済なので、同値なら6つ目ですよ！！
                if (mStamp > 5)
				{
					//メニューゲットだぜ
					mSaveData.mGotMenu[mSaveData.mTodayMenuIndex] = true;
					mStampCard.SetMenu(true);

					mStamp = 0;

					gotScore *= 3;

					//カットイン再生！とスコア表示
					mTodayCutin.CutIn(gotScore);
				}
				else if(mStamp == 5)
				{
					//パーティクル開始
					mChanceParticle.emissionRate = 10;
			    }
				
				UpdateScore(gotScore);
				
				//カナデの表情を変える
				mKanade.SetRandomExSurface();
			}

			//水の盤面を更新しとく
			for (int x = 0; x < COUNT_X; ++x) 
			{
		        for (int y = 0; y < COUNT_Y; ++y) 
		        {
					// Runs after every trace, scoring or not, so wet sprites show exactly what the
					// trace reached.
					this.mPipes[x, y].SetWater(mChecked[x, y] != 0);
                }
            }
		}
	}

	/// <summary>
	/// Depth-first trace: marks this cell with its depth, then tries each open side except the
	/// entry. Leaving below row 0 counts as the goal. A neighbour is entered only if it is on the
	/// board, unvisited and open on the facing side. No branch stops early, so every cell connected
	/// to the entry is marked, dead ends included, and these marks decide what is scored and
	/// removed.
	/// </summary>
	private bool SearchRecursive(int x, int y, Direction inDir, int depth)
	{
	    mChecked[x, y] = depth;

		bool isResult = false;


		//各出口方向
		Direction[] outDirs = new Direction[]{ Direction.Up, Direction.Right, Direction.Down, Direction.Left };

		foreach (Direction outDir in outDirs) 
		{
			//チェックする方向に出ていけるか
			if (this.mPipes[x, y].IsCanOut(outDir, inDir))
			{
				int inX = x;
				int inY = y;

				//パイプ行き先に入り口
				MoveDirection(ref inX, ref inY, outDir);

				//ゴールにぶつかった
				if(inY < 0)
				{
					//やったぜ
					isResult = true;
				}
				
				// Since visited cells are refused, loops of pipes cannot recurse forever.
				if(IsCheckableIndex(inX, inY) && this.mPipes[inX, inY].IsCanIn(PipelineController.Reverse(outDir)))
				{
					//これいれたんか合格いれちまえ
					if(SearchRecursive(inX, inY, PipelineController.Reverse(outDir), depth + 1))
					{
						isResult = true;
					}
				}

				//チェック終了
			}
		}

		return isResult;
	}

	private bool IsCheckableIndex(int x, int y)
	{
		if (IsOutPuzzle(x, y))
			return false;

		if (mChecked[x, y] != 0)
			return false;
		
		//チェックできる
		return true;
	}
	
	private bool IsOutPuzzle(int x, int y)
	{
		return x < 0 || y < 0 || x >= COUNT_X || y >= COUNT_Y;
	}

	/// <summary>
	/// Up raises y and Down lowers it, matching row 0 at the bottom of the board.
	/// </summary>
	private void MoveDirection(ref int x, ref int y, Direction dir)
	{
		switch (dir)
		{
			case Direction.Up:
				y++;
				break;
			case Direction.Down:
				y--;
				break;
			case Direction.Left:
				x--;
				break;
			case Direction.Right:
				x++;
				break;
		}
	}

	public void UpdatedPipeline()
	{
		mIsPipelineUpdate = true;
	}

	/// <summary>
	/// World Y of row yIndex, the slide target used while packing columns.
	/// </summary>
	private float GetBlockY(int yIndex)
	{
		return mLBPos.y + mSpaceSize.y * yIndex;
	}

	//制限時間切れで呼ばれる
	public void EndTimer()
    {
		//操作ができないように全員ロック

		for (int x = 0; x < COUNT_X; ++x)
	    {
			for (int y = 0; y < COUNT_Y; ++y)
			{
				// Locked tiles ignore clicks, so the board freezes once time runs out.
				this.mPipes[x, y].SetLock(true);
			}
		}

		//ゲームオーバーだ
		mResult.SetActive(true);
	}

	//スコアを加算
	public void UpdateScore(int getScore)
	{
		//どうでもいいけど追加しないといけない
		mScore += getScore;

		mUIScore.text = mScore.ToString();
	}

	//準備画面から開始されたことを通知されるのを待つので
	public void GameStart()
    {
		//ゲームスタートや

		for (int x = 0; x < COUNT_X; ++x)
	    {
			for (int y = 0; y < COUNT_Y; ++y)
			{
				// Tiles stay locked from Start until this call; the trace requested below marks
				// the initial water.
				this.mPipes[x, y].SetLock(false);
			}
		}

		//最初の一回だけ
		mIsPipelineUpdate = true;

		//はじめスタート
		mTimer.StartTimer();
	}

	//プリントが終わったら呼ぶやつら

	public GameObject mResultObject;

	public Text mResultHighScoreUpdateText;
	public Text mResultHighScore;
	public Text mResultDailyHighScore;
	public Text mResultNowScore;

	//スタンプカード
	public TodayCutin mTodayCutin;
	public StampCardController mStampCard;

	SaveData mSaveData;

	public void OnPrintResult()
	{
		//戻るボタンだ
		mToTitleButton.SetActive(true);

		//くりかえしてね
		mRetryButton.SetActive(true);


		//最高スコア更新ならいろいろしとく
		if(mScore > mSaveData.mDailyHighScore)
		{
			// When both records are beaten, the overall message below replaces this daily one.
			mResultHighScoreUpdateText.gameObject.SetActive(true);
			mResultHighScoreUpdateText.text = "本日の最高得点を更新！";

			mSaveData.mDailyHighScore = mScore;
		}

		if(mScore > mSaveData.mHighScore)
		{
			mResultHighScoreUpdateText.gameObject.SetActive(true);
			mResultHighScoreUpdateText.text = "最高得点を更新！";

			mSaveData.mHighScore = mScore;
		}

		//結果表示を更新
		mResultHighScore.text += mSaveData.mHighScore;
		// Values are appended to whatever text the result labels already hold.
		mResultDailyHighScore.text += mSaveData.mDailyHighScore;

		mResultNowScore.text += mScore;

		//結果を表示
		mResultObject.SetActive(true);

		// Save errors are swallowed, so the results still show if saving fails.
		try
		{
			//データを保存
			mSaveData.Save();
		}
        catch
        {

        }
	}

	public KanadeController mKanade;

	public ParticleSystem mChanceParticle;
    public GameObject mToTitleButton;
    public GameObject mRetryButton;
}
