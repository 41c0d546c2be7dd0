using UnityEngine;

/// <summary>
/// Class that controls the objects rotation.
/// </summary>
public class Propeller : MonoBehaviour {
    // The rotation speed of the objects
    public float rotationSpeed;

    // Start Unity method.
    void Start() {
    }

    // Update Unity method.
    void Update() {
        transform.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
    }
}
