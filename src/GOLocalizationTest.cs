using UnityEngine;

/// <summary>
/// Exposes a GameObject field; Start and Update are empty.
/// </summary>
public class GOLocalizationTest : MonoBehaviour
{
    public GameObject testGO;

    // Use this for initialization
    void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
