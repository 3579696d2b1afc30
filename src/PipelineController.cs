/*
 * Controls one rotatable pipe tile. It picks a random shape and quarter-turn, keeps a four-entry
 * table of open sides, and on each click while unlocked turns a further quarter clockwise with a
 * smoothed animation. After a click it recomputes the open sides and notifies its PipelineRole,
 * which reads IsCanIn and IsCanOut while tracing water and then drives SetWater, Complete and
 * IsEndAnimation. While physics is held off, the tile slides down to the Y given by SetPos or
 * GotoY. After ResumeRigidBody, physics throws it until OnOutOfScreen destroys it.
 */
using UnityEngine;

public class PipelineController : MonoBehaviour {

    /// <summary>
    /// Degrees per second of the visual turn; it is negative so the angle moves toward the negative
    /// target held in mTurn.
    /// </summary>
    public const float ROT_SPEED = -400.0f;
	public GameObject mRoleObject;
	private PipelineRole mRole;

	/// <summary>
	/// Target angle of the pending visual turn, lowered by 90 per click, while mFTurn is the angle
	/// turned so far; both return to 0 once the turn lands.
	/// </summary>
	private int mTurn = 0;
	private float mFTurn = 0.0f;
	/// <summary>
	/// Quarter turns applied, 0 to 3; each step matches a -90 degree rotation and shifts the
	/// open-side table by one slot.
	/// </summary>
	private int mTurn4 = 0;

	private bool mIsLocked = false;

	private float mGotoY = 0;
	private float mRigidBodyGravityBackup;

	private PipeRoot mRoot = PipeRoot.Triple;

	public Sprite mTripleTexture;
	public Sprite mCurveTexture;
	public Sprite mStraightTexture;

	public Sprite mWaterTripleTexture;
	public Sprite mWaterCurveTexture;
	public Sprite mWaterStraightTexture;

	public ParticleSystem mCompleteParticle;
	public ParticleSystem mTouchParticle;
	public ParticleSystem mCompleteParticleGetCoin;

	public int Turn4
	{
		get { return mTurn4; }
	}

	public GameObject mCoin;
	private bool mIsCoin  = false;
	/// <summary>
	/// Shared by all tiles: once one tile gets a coin, Init rolls no further coins until the flag
	/// is set back to false.
	/// </summary>
	public static bool mIsCoinGenerated = false;

	/// <summary>
	/// Open sides after rotation, indexed by the integer value of Direction.
	/// </summary>
	private bool[] mTurnedRoots = new bool[4];

	private bool mIsRigidBodyDisable = true;

	// Use this for initialization
	void Start () 
	{
		mRigidBodyGravityBackup = rigidbody2D.gravityScale;
	}

	public void Init()
	{
		mTurn4 = Random.Range(0, 4) % 4;

		transform.Rotate(Vector3.forward, -90 * mTurn4);

		switch (Random.Range(0, 3) % 3)
		{
			case 0:
				mRoot = PipeRoot.Triple;
				break;
			case 1:
				mRoot = PipeRoot.Straight;
				break;
			case 2:
				mRoot = PipeRoot.Curve;
				break;
		}

        //コインを生成するかしないか
        if (!mIsCoinGenerated)
        {
            // One chance in 200, rolled only while no coin is marked as generated.
            mIsCoin = Random.Range(0, 200) == 0;
            mCoin.SetActive(mIsCoin);
            mIsCoinGenerated = mIsCoin;
        }
        else
        {
            mIsCoin = false;
            mCoin.SetActive(mIsCoin);
        }

		SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();
		sprite.sprite = GetSprite(false);

		mRole = mRoleObject.GetComponent<PipelineRole>();

		//現在のパイプ状態を取得
		UpdateTurnedRoot();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//クリック検知
		if(!mIsLocked && Input.GetMouseButtonDown(0))
		{
			//クリックした場所がこのオブジェクト上か調べる
			Vector2 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D collider2d = Physics2D.OverlapPoint(tapPoint);

			if (collider2d != null && collider2d.gameObject == this.gameObject)
			{
				// A click queues another -90 degrees of animation but advances the logical
				// rotation at once, so the open sides change before the animation finishes.
				mTurn -= 90;
				mTurn4 = (mTurn4 + 1) % 4;

				//現在のパイプ状態を再取得
				UpdateTurnedRoot();

				//タッチパーティクル再生
				Touch();

				//ロールにパイプ状態が更新されたことを伝える
				mRole.UpdatedPipeline();
			}
       }

		// Eases toward mTurn; for example mTurn -90, mFTurn -80 and a step of -20 give -100, so
		// diff is cut by the 10 overshoot to -10 and the tile ends exactly 90 degrees further
		// round.
		if(mTurn < mFTurn)
		{
			float diff = Time.deltaTime * ROT_SPEED;
			mFTurn += diff;

			if(mFTurn <= mTurn)
			{
				diff -= mFTurn - mTurn;
				mTurn = 0;

				mFTurn = 0.0f;
			}

			transform.Rotate(Vector3.forward, diff);
		}

		if (mIsRigidBodyDisable) 
		{
			// Only moves downward, at 10 units per second, and clamps to mGotoY so the exact
			// comparison in IsEndGotoY becomes true.
			if(mGotoY < transform.position.y)
			{
				Vector3 pos = transform.position;

				pos.y -= Time.deltaTime * 10;
				
				if(mGotoY > pos.y)
				{
					pos.y = mGotoY;
				}

				transform.position = pos;
			}
		}
	}

	public bool IsCoin()
	{
		return mIsCoin;
	}

	public void OnOutOfScreen()
	{
		DestroyObject(gameObject);
	}

	public void FixedUpdate()
	{
		// Holds the body still and weightless every physics step until ResumeRigidBody, so only
		// the scripted slide moves the tile.
		if(mIsRigidBodyDisable)
		{
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.angularVelocity = 0;
			rigidbody2D.gravityScale = 0;
		}
	}

	public void ResumeRigidBody()
	{
		mIsRigidBodyDisable = false;

		rigidbody2D.gravityScale = mRigidBodyGravityBackup;

		// Launch angle 30 to 150 degrees, pointing upward, at speed 5 to 10; the integer spin roll
		// gives -100 to 90 degrees per second in steps of 10.
		float rad = Random.Range(30.0f, 150.0f) / 180.0f * 3.14f;
		float s = Random.Range(5.0f, 10.0f);
		rigidbody2D.velocity = new Vector2(Mathf.Cos(rad) * s, Mathf.Sin(rad) * s);
		rigidbody2D.angularVelocity = Random.Range(-10, 10) * 10.0f;

		//最前面に持ってきとく
		Vector3 pos = transform.position;

		// One step nearer the camera so the thrown tile draws over the board.
		pos.z = pos.z - 1;

		transform.position = pos;
    }

	private void UpdateTurnedRoot()
	{
		bool[] defaultRoots = null;

		switch(mRoot)
		{
			case PipeRoot.Curve:
				defaultRoots = new bool[]{ true, true, false, false };
				break;
			case PipeRoot.Straight:
				defaultRoots = new bool[]{ true, false, true, false };
				break;
			case PipeRoot.Triple:
				defaultRoots = new bool[]{ true, true, false, true };
				break;
		}

		for (int i = 0; i < 4; ++i) 
		{
			// Rotates the base pattern by mTurn4 slots: Curve {T,T,F,F} with mTurn4 of 1 becomes
			// {F,T,T,F}.
			mTurnedRoots[i] = defaultRoots[(i + 4 - mTurn4) % 4];
		}
    }

	//特定方向から入ってこれるか返す
	public bool IsCanIn(Direction dir)
	{
		return mTurnedRoots[(int)dir];
	}

	//特定方向から入ってきたとき、入ってきた方向以外の特定方向から出ていくことができるか返す
	public bool IsCanOut(Direction dir, Direction inDir)
	{
		// The side the water came in by never counts as an exit.
		if (dir == inDir)
			return false;

		return mTurnedRoots[(int)dir];
	}

	//パイプから流れ出てきて入る際、反対方向を返す
	public static Direction Reverse(Direction dir)
	{
		switch (dir) 
		{
			case Direction.Down: return Direction.Up;
			case Direction.Up: return Direction.Down;
			case Direction.Right: return Direction.Left;
			case Direction.Left: return Direction.Right;
		}

		return Direction.Down;
	}

	//現在のパイプ状態と、水かそうでないかから、表示するスプライトを決定して返す
	private Sprite GetSprite(bool isWater)
	{
		switch(mRoot)
		{
			case PipeRoot.Curve:
				return isWater ? mWaterCurveTexture : mCurveTexture;
			case PipeRoot.Straight:
				return isWater ? mWaterStraightTexture : mStraightTexture;
			case PipeRoot.Triple:
				return isWater ? mWaterTripleTexture : mTripleTexture;
		}

		return null;
	}

	public void SetWater(bool isWater)
	{
		SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();
		sprite.sprite = GetSprite(isWater);
	}

	public void Complete(float delay)
	{
		if (this.mIsCoin)
		{
			// The caller passes a delay scaled by this tile's depth in the trace, so bursts ripple
			// along the water path.
			this.mCompleteParticleGetCoin.startDelay = delay;
			this.mCompleteParticleGetCoin.Play();
		}
		else
		{
			this.mCompleteParticle.startDelay = delay;
			this.mCompleteParticle.Play();
		}
	}

	public void Touch()
	{
		this.mTouchParticle.Play();
	}

	public void SetPos(Vector3 pos)
	{
		transform.position = pos;
		// Also moves the slide target to the new Y so the tile stays put; any GotoY must come
		// after this call.
		mGotoY = pos.y;
    }

	public void GotoY(float y)
	{
		mGotoY = y;
    }

	public bool IsEndAnimation()
	{
		// True while whichever particle system Complete played is still alive; the role waits on
		// this for every tile.
		return this.mIsCoin ? this.mCompleteParticleGetCoin.IsAlive() : this.mCompleteParticle.IsAlive();
	}

	public void SetLock(bool isLock)
	{
		this.mIsLocked = isLock;
	}

	public bool IsEndGotoY()
	{
		return this.mGotoY == this.transform.position.y;
	}
}
