/*
 * Looks up an existing Test in the scene on first access and caches it. It never creates one, so
 * Instance returns null while the scene has none.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private static Test _instance = null;
    public static Test Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Test>();
            }
            return _instance;
        }
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
    }
}
