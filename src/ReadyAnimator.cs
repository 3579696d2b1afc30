/*
 * Fades an image in over mStartingTime seconds while shrinking it from an enlarged scale back to
 * its base size, and fades a backing panel up to 60 percent alpha alongside.
 */
using UnityEngine;

public class ReadyAnimator : MonoBehaviour {

	float mNowTime;
	public float mStartingTime;

	public float mExtendSize;

	Vector3 mBaseSize;

	UnityEngine.UI.Image mImage;
	
	// Use this for initialization
	void Start ()
	{
		mImage = GetComponent<UnityEngine.UI.Image>();

		Color c = mImage.color;
		c.a = 0;
		mImage.color = c;

		mBaseSize = transform.localScale;

		mBackPanelImage = mBackPanel.GetComponent<UnityEngine.UI.Image>();

		c = mBackPanelImage.color;
		c.a = 0;
		mBackPanelImage.color = c;
	}

	public GameObject mBackPanel;
	
	private UnityEngine.UI.Image mBackPanelImage;

	// Update is called once per frame
	void Update ()
	{
		mNowTime += Time.deltaTime;

		float rate = mNowTime / mStartingTime;

		if(rate > 1.0f)
		{
			rate = 1.0f;
		}

		// For example mExtendSize 0.5 at the halfway point gives 1.25 times the base scale.
		transform.localScale = mBaseSize * (1.0f + (1.0f - rate) * mExtendSize);

		Color c = mImage.color;
		c.a = rate;
		mImage.color = c;

		c = mBackPanelImage.color;
		c.a = rate * 0.6f;
		mBackPanelImage.color = c;
	}
}
