using UnityEngine;

public class ToTitle : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void OnClick()
	{
		// Loads the same scene as the Android back key in PipelineRole.
		Application.LoadLevel("gamescene2");
	}
}
