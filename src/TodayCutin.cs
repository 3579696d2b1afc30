/*
 * Plays the bonus cut-in: CutIn writes the score, shows the object, queues the TodayCutin clip and
 * plays particles, and OnCutInEnd hides it again.
 */
using UnityEngine;

public class TodayCutin : MonoBehaviour
{
	public Animation mCutIn;
	public UnityEngine.UI.Text mScoreText;
	public UnityEngine.UI.Text mMenuText;

	public ParticleSystem mParticles;

	// Use this for initialization
	void Start () 
	{
		// Replaces the inspector value with this object's own Animation.
		this.mCutIn = this.GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetMenuName(string menu)
	{
		mMenuText.text = menu;
    }

	public void CutIn(int score)
	{
		mScoreText.text = score.ToString() + " ポイント！";

		this.gameObject.SetActive(true);

		mCutIn.PlayQueued("TodayCutin");

		mParticles.Play();
	}

	public void OnCutInEnd()
	{
		this.gameObject.SetActive(false);
    }
}
