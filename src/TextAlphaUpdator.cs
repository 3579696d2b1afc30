using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs in edit mode too, copying color to the Text every frame so edited or animated color shows
/// at once.
/// </summary>
[ExecuteInEditMode]
public class TextAlphaUpdator : MonoBehaviour {

	private Text mText = null;

	public Color color;

	// Use this for initialization
	void Start ()
	{
		this.mText = this.gameObject.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		this.mText.color = color;
	}
}
