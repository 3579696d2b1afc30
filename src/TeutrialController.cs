/*
 * Shows four tutorial pages one at a time: Start collects them into an array, and the prev/next
 * handlers shift the index, then refresh page and button visibility.
 */
using UnityEngine;

public class TeutrialController : MonoBehaviour {

	private const int PAGE_COUNT = 4;

	public GameObject mPage1;
	public GameObject mPage2;
	public GameObject mPage3;
	public GameObject mPage4;

	private GameObject[] mPages;
	private int mNowPage;

	public GameObject mNextButton;
	public GameObject mPrevButton;

	// Use this for initialization
	void Start () {
		mPages = new GameObject[PAGE_COUNT];
		mPages [0] = mPage1;
		mPages [1] = mPage2;
		mPages [2] = mPage3;
		mPages [3] = mPage4;

		mNowPage = 0;
		UpdatePage ();
	}
	
	// Update is called once per frame
	void Update () {
		if(Application.platform == RuntimePlatform.Android) {
			if(Input.GetKey(KeyCode.Escape)) {
				Application.LoadLevel("gamescene2");
			}
		}
	}

	void UpdatePage() {
		for(int i = 0; i < PAGE_COUNT; ++i) {
			mPages[i].SetActive((i == mNowPage));
		}

		// OnPrevCilck and OnNextClick change mNowPage without a range check, so hiding Next on the
		// last page and Prev on the first is what bounds it.
		mNextButton.SetActive (mNowPage < PAGE_COUNT - 1);
		mPrevButton.SetActive (mNowPage > 0);
	}

	public void OnPrevCilck() {
		mNowPage -= 1;
		UpdatePage ();
	}

	public void OnNextClick() {
		mNowPage += 1;
		UpdatePage ();
	}

	public void OnToTitleClick() {
		Application.LoadLevel ("gamescene2");
	}
}
