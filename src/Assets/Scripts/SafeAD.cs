using UnityEngine;
using UnityEngine.SceneManagement;

public class SafeAD : MonoBehaviour {
    float time;
    private void Start () {
	
	}

	// Update is called once per frame
	void Update () {
        time = time + Time.deltaTime;
        // Switches to the Begin scene once five seconds of frame time accumulate.
        if (time > 5)
        {
            SceneManager.LoadScene("Begin");
        }
    }
}
