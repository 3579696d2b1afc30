/*
 * Swaps the sprite on its object's SpriteRenderer between one base face, set at Start, and a
 * random pick from the other faces.
 */
using UnityEngine;

public class KanadeController : MonoBehaviour
{
	//いつもの顔
	public Sprite mBaseSurface;

	//それ以外の顔
	public Sprite[] mExSurfaces;

	// Use this for initialization
	void Start ()
	{
		SetBaseSurface();
	}

	public void SetBaseSurface()
	{
		GetComponent<SpriteRenderer>().sprite = mBaseSurface;
	}

	//ほかの顔からどれか一つ
	public void SetRandomExSurface()
	{
		GetComponent<SpriteRenderer>().sprite = mExSurfaces[Random.Range(0, mExSurfaces.Length)];
	}
}
