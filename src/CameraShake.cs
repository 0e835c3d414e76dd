using UnityEngine;
using UnityEngine.UI;

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;

    // How long the object should shake for.
    public float shake;

    // Amplitude of the shake. A larger value shakes the camera harder.
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }
    void OnEnable()
    {
        // Shake offsets are applied to this rest position, so moving the camera while the shake is
        // active is overwritten every frame.
        originalPos = camTransform.localPosition;
    }

    void Update()
    {

        if (shake > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            // Clamping at zero keeps an overshoot from carrying into the next shake, and the rest
            // position is restored every idle frame.
            shake = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
