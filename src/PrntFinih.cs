using UnityEngine;

public class PrntFinih : MonoBehaviour {

    public GameObject mRole;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnFinish()
	{
		// Forwards by name to OnPrintResult on mRole, which must have a method of that exact name.
		mRole.SendMessage("OnPrintResult");
    }
}
