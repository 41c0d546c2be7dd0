using UnityEngine;

/// <summary>
/// Avoid the component's GameObject being destructed
/// </summary>
public class PersistentObject : MonoBehaviour
{
    private static PersistentObject instance;
    
    private void Awake()
    {
        // The first instance survives scene loads, and any later copy destroys its whole
        // GameObject.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
 
        DontDestroyOnLoad(this.gameObject);
        instance = this;
    }

}
