/*
 * Loads the scene named Main as soon as this component awakens.
 */
using UnityEngine;

public class LoadMainScene : MonoBehaviour
{
	void Awake()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
	}
}
