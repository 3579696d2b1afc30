// The game's scenes built in code, as Unity's scene files would hold them: objects, components and the
// inspector fields that the scripts read. Sprites are named blank placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Maps the names that Engine.Load and Application.LoadLevel take to their builders; Program
	/// starts at gamescene2, which builds the title screen.
	/// </summary>
	public static void Register()
	{
		Engine.mLevels["gamescene"] = BuildGame;
		Engine.mLevels["gamescene2"] = BuildTitle;
		Engine.mLevels["tutorial"] = BuildTutorial;
	}

	/// <summary>
	/// Each call makes a new GameObject, so every component built here gets its own object; a null
	/// parent leaves the object at the scene root.
	/// </summary>
	private static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent?.transform;
		return obj.AddComponent<T>();
	}

	private static Text Label(string name, string text, GameObject parent = null)
	{
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	private static ParticleSystem Particle(string name, GameObject parent, float duration)
	{
		ParticleSystem particle = Add<ParticleSystem>(name, parent);
		particle.duration = duration;
		return particle;
	}

	//押すと onClick（シーンのボタンの OnClick と同じ）
	private static GameObject Button(GameObject obj, Action onClick)
	{
		// Assigning replaces any earlier handler; Program's click command finds the object by name
		// and invokes this.
		obj.AddComponent<Button>().onClick = onClick;
		return obj;
	}

	//最後に endEvent を送るクリップ
	private static AnimationClip Clip(float length, string endEvent)
	{
		AnimationClip clip = new AnimationClip();
		clip.length = length;
		clip.events = new AnimationEvent[] { new AnimationEvent { time = length, functionName = endEvent } };
		return clip;
	}

	private static void BuildGame()
	{
		BoxCollider2D screen = Add<BoxCollider2D>("ScreenCollider");
		screen.isTrigger = true;
		// Centered on 2,3 with size 12 by 14, the box covers x from -4 to 8 and y from -4 to 10,
		// half a cell more for a one-cell pipe box; a body that leaves it gets OnTriggerExit2D
		// sent to this object's ScreenCollider.
		screen.size = new Vector2(12, 14);
		screen.transform.position = new Vector3(2, 3, 0);
		screen.gameObject.AddComponent<ScreenCollider>();

		Text score = Label("Score", "0");
		Timer timer = Label("Timer", "60").gameObject.AddComponent<Timer>();
		// The timer and the role point at each other; mRole is filled in further down, once the
		// role exists.
		timer.mTimerSeconds = 60;

		//ロールより先に Start する
		StampCardController card = Add<StampCardController>("StampCard");
		card.mStampCard = new GameObject("Card");
		card.mStampCard.transform.parent = card.transform;
		card.mStamp1 = Add<Image>("Stamp1", card.mStampCard);
		card.mStamp2 = Add<Image>("Stamp2", card.mStampCard);
		card.mStamp3 = Add<Image>("Stamp3", card.mStampCard);
		card.mStamp4 = Add<Image>("Stamp4", card.mStampCard);
		card.mStamp5 = Add<Image>("Stamp5", card.mStampCard);
		card.mTodayMenu = new GameObject("TodayMenu");
		card.mTodayMenu.transform.parent = card.transform;
		card.mMenuText = Label("Menu", "", card.mTodayMenu);

		PipelineRole role = Add<PipelineRole>("PipelineRole");
		// With the lower left at the origin and one-unit spaces, a cell's indexes match its world
		// position, which Program.Board and the tap command rely on.
		role.mLBPos = Vector2.zero;
		role.mSpaceSize = new Vector2(1, 1);
		role.mUIScore = score;
		role.mCompleteAnimationDelay = 0.05f;
		role.mDummyCenterIndex = 2;
		role.mDummyPipeSprite = new Sprite("DummyPipe");
		role.mDummyLeftSprite = new Sprite("DummyLeft");
		role.mDummyRightSprite = new Sprite("DummyRight");
		role.mDummyCenterSprite = new Sprite("DummyCenter");
		role.mTimer = timer;
		role.mStampCard = card;
		timer.mRole = role;

		PipelineController pipe = Add<PipelineController>("Pipe");
		pipe.gameObject.AddComponent<SpriteRenderer>();
		pipe.gameObject.AddComponent<Rigidbody2D>();
		pipe.gameObject.AddComponent<BoxCollider2D>();
		pipe.mRoleObject = role.gameObject;
		pipe.mTripleTexture = new Sprite("Triple");
		pipe.mCurveTexture = new Sprite("Curve");
		pipe.mStraightTexture = new Sprite("Straight");
		pipe.mWaterTripleTexture = new Sprite("WaterTriple");
		pipe.mWaterCurveTexture = new Sprite("WaterCurve");
		pipe.mWaterStraightTexture = new Sprite("WaterStraight");
		// Children made under the pipe are copied along with it, and Copy repoints public fields
		// such as mCoin and the particle fields at the copy's own children.
		pipe.mCoin = Add<SpriteRenderer>("Coin", pipe.gameObject).gameObject;
		pipe.mCompleteParticle = Particle("CompleteParticle", pipe.gameObject, 0.5f);
		pipe.mTouchParticle = Particle("TouchParticle", pipe.gameObject, 0.3f);
		pipe.mCompleteParticleGetCoin = Particle("CompleteParticleGetCoin", pipe.gameObject, 0.5f);
		// The template stays inactive, so FindObjectsOfType and the frame loop skip it;
		// Instantiate copies mActive as well, so each copy also starts inactive until it is
		// activated.
		pipe.gameObject.SetActive(false);
		role.mOriginalBlock = pipe.gameObject;
		role.mDummyBlock = Add<SpriteRenderer>("Dummy").gameObject;
		role.mDummyBlock.SetActive(false);

		TodayCutin cutin = Add<TodayCutin>("TodayCutin");
		cutin.mCutIn = cutin.gameObject.AddComponent<Animation>();
		// Because it is added under a name rather than as the default clip, it plays only through
		// PlayQueued with that name, not when the object is set active.
		cutin.mCutIn.AddClip(Clip(2, "OnCutInEnd"), "TodayCutin");
		cutin.mScoreText = Label("CutinScore", "", cutin.gameObject);
		cutin.mScoreText.gameObject.AddComponent<TextAlphaUpdator>().color = new Color(1, 0.8f, 0, 1);
		cutin.mMenuText = Label("CutinMenu", "", cutin.gameObject);
		cutin.mParticles = Particle("CutinParticles", cutin.gameObject, 1);
		cutin.gameObject.SetActive(false);
		role.mTodayCutin = cutin;

		role.mKanade = Add<KanadeController>("Kanade");
		role.mKanade.gameObject.AddComponent<SpriteRenderer>();
		role.mKanade.mBaseSurface = new Sprite("Normal");
		role.mKanade.mExSurfaces = new Sprite[] { new Sprite("Smile"), new Sprite("Surprised"), new Sprite("Wink") };
		// A null parent keeps the chance particle at the scene root, outside any pipe.
		role.mChanceParticle = Particle("ChanceParticle", null, 1);

		PrntFinih print = Add<PrntFinih>("ResultPrint");
		print.mRole = role.gameObject;
		// As the default clip, it starts when the object is set active and sends OnFinish after
		// 1.5 seconds, about 75 frames of 0.02 seconds.
		print.gameObject.AddComponent<Animation>().clip = Clip(1.5f, "OnFinish");
		print.gameObject.SetActive(false);
		role.mResult = print.gameObject;

		role.mResultObject = new GameObject("Result");
		role.mResultNowScore = Label("NowScore", "今回の得点：", role.mResultObject);
		role.mResultHighScore = Label("HighScore", "最高得点：", role.mResultObject);
		role.mResultDailyHighScore = Label("DailyHighScore", "本日の最高得点：", role.mResultObject);
		role.mResultHighScoreUpdateText = Label("HighScoreUpdate", "", role.mResultObject);
		// The update text is hidden on its own as well as through its parent, so showing Result
		// alone still leaves it hidden.
		role.mResultHighScoreUpdateText.gameObject.SetActive(false);
		role.mResultObject.SetActive(false);

		Retry retry = Add<Retry>("Retry");
		// While inactive, the button is invisible to GameObject.Find, so "click Retry" does
		// nothing until the object is shown.
		role.mRetryButton = Button(retry.gameObject, retry.OnClick);
		role.mRetryButton.SetActive(false);
		ToTitle toTitle = Add<ToTitle>("ToTitle");
		role.mToTitleButton = Button(toTitle.gameObject, toTitle.OnClick);
		role.mToTitleButton.SetActive(false);

		GameObject back = Add<Image>("ReadyBack").gameObject;
		back.GetComponent<Image>().color = new Color(0, 0, 0, 1);
		ReadyAnimator ready = Add<ReadyAnimator>("Ready");
		ready.gameObject.AddComponent<Image>();
		ready.mStartingTime = 0.5f;
		ready.mExtendSize = 1;
		ready.mBackPanel = back;
		// Clicking Ready hides it and the black back panel, then starts the game through the role.
		Button(ready.gameObject, () =>
		{
			ready.gameObject.SetActive(false);
			back.SetActive(false);
			role.GameStart();
		});
	}

	private static void BuildTitle()
	{
		Label("Title", "パイプパズル");
		Retry start = Add<Retry>("Start");
		// The title's Start button uses Retry's handler, the same one the result screen's Retry
		// button uses.
		Button(start.gameObject, start.OnClick);
		// The load is deferred through Engine.mNextLevel, so it happens at the end of the first of
		// the click command's two frames.
		Button(Add<WebDisable>("Tutorial").gameObject, () => Application.LoadLevel("tutorial"));
	}

	private static void BuildTutorial()
	{
		TeutrialController tutorial = Add<TeutrialController>("Tutorial");
		tutorial.mPage1 = Label("Page1", "パイプをタップすると右に回ります").gameObject;
		tutorial.mPage2 = Label("Page2", "右上から入った水を下までつなげると得点").gameObject;
		tutorial.mPage3 = Label("Page3", "スタンプを6つ集めると今日のメニューをゲット").gameObject;
		tutorial.mPage4 = Label("Page4", "時間切れまでに高得点をめざそう").gameObject;
		// Next and Prev are bare objects holding only a Button and are handed to the controller,
		// while the ToTitle button is not.
		tutorial.mNextButton = Button(new GameObject("Next"), tutorial.OnNextClick);
		tutorial.mPrevButton = Button(new GameObject("Prev"), tutorial.OnPrevCilck);
		Button(new GameObject("ToTitle"), tutorial.OnToTitleClick);
	}
}
