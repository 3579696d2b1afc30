/*
 * Counts a round down from mTimerSeconds, showing whole seconds; pausing keeps the remaining time,
 * and reaching zero stops it and sends EndTimer to the role once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
	public float mTimerSeconds;
	

	public PipelineRole mRole;

	private float mLeftTime = 0;
	private bool mIsTimerActive = false;

	private Text mText = null;

	// Use this for initialization
	void Start()
	{
		mText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (mIsTimerActive)
		{
			mLeftTime -= Time.deltaTime;

			if (mLeftTime <= 0)
			{
				mLeftTime = 0;
				mIsTimerActive = false;

				mRole.SendMessage("EndTimer");
			}

            UpdateText();
		}
	}

	public void StartTimer()
	{
		mIsTimerActive = true;
		mLeftTime = mTimerSeconds;

		UpdateText();
    }

	public void PauseTimer()
	{
		mIsTimerActive = false;
	}

	public void ResumeTimer()
	{
		mIsTimerActive = true;
    }

	private void UpdateText()
	{
		// Truncates, so 3.7 seconds shows as 3.
		mText.text = ((int)mLeftTime).ToString();
    }
}
