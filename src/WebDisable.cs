using UnityEngine;

public class WebDisable : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		// Hides this object on the Unity web player builds.
		if(Application.platform == RuntimePlatform.OSXWebPlayer
		    || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			this.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
