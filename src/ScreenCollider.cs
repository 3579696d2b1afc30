using UnityEngine;

public class ScreenCollider : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    public void OnTriggerExit2D(Collider2D other)
    {
        // Every collider leaving this trigger gets OnOutOfScreen; launched tiles use it to destroy
        // themselves.
        other.gameObject.SendMessage("OnOutOfScreen");
    }
}
