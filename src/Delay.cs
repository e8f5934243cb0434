using UnityEngine;

public class Delay : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Plays the sprite animation at once, then every 4 seconds.
        InvokeRepeating("playAnimation",0,4);
	}

    void playAnimation()
    {
        gameObject.GetComponent<UISpriteAnimation>().Play();
    }
	// Update is called once per frame
	void Update () {
	
	}
}
