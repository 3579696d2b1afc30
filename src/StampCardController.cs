/*
 * Shows a five-stamp card and today's menu name. SetStampCount shows the first count stamp images,
 * and SetMenu shows the stored name or a placeholder. FlipCard swaps the card for the today's-menu
 * panel once the count reaches five. Start fills mStamps, which SetStampCount reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class StampCardController : MonoBehaviour
{
	private const int STAMP_COUNT = 5;
	private const string SECRET_MENU = "？？？";

	//とりあえずこれ持ってくれば扱いやすくなると思うぜ
	public GameObject mStampCard;
	public GameObject mTodayMenu;

	public Image mStamp1;
	public Image mStamp2;
	public Image mStamp3;
	public Image mStamp4;
	public Image mStamp5;

	public Text mMenuText;

	//あとこれとかで番号でアクセスできると思うんだけど
	private Image[] mStamps;

	private int mStamp = 0;
	private string mMenuName = string.Empty;

	// Use this for initialization
	void Start ()
	{
		mStamps = new Image[STAMP_COUNT];
		mStamps[0] = mStamp1;
		mStamps[1] = mStamp2;
		mStamps[2] = mStamp3;
		mStamps[3] = mStamp4;
		mStamps[4] = mStamp5;

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void SetStampCount(int count)
	{
		mStamp = count;

		// A count of 3 shows stamps 0 to 2; any count over 5 shows all five.
		for(int i = 0; i < STAMP_COUNT; ++i)
		{
			//変更したいのはスタンプのオン、オフやで
			mStamps[i].gameObject.SetActive(i < count);
		}
	}

	public void SetMenu(bool isVisible, string name)
	{
		mMenuName = name;

		SetMenu(isVisible);
    }

	//表示、非表示を切り替える感じ
	public void SetMenu(bool isVisible)
	{
		if (isVisible)
		{
			mMenuText.text = mMenuName;
		}
		else
		{
			mMenuText.text = SECRET_MENU;
        }
	}

	//今日のメニューとスタンプカードを切り替える
	public void FlipCard()
	{
		//スタンプカードの枚数が5以上だったら
		bool isTodayMenu = mStamp >= STAMP_COUNT;

		mStampCard.SetActive(!isTodayMenu);
		mTodayMenu.SetActive(isTodayMenu);
    }
}
