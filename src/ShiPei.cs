using UnityEngine;

/// <summary>
/// Holds two inspector arrays and has no behaviour of its own.
/// </summary>
public class ShiPei : MonoBehaviour
{
    public GameObject[] a1_5;
    public GameObject[] a1_2;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
    }
	// Update is called once per frame
	void Update () {
	
	}
}
