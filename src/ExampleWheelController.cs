using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Unity's default cap is 7 rad/s. Raising it to 100 lets the wheel spin fast enough to
        // show motion blur.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        // Apply some torque on the rigidbody every frame to make it spin
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Send the wheel's rotaion amount to its motion vector shader
        float rotAmount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            // Reading .material gives this renderer its own material copy.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(rotAmount, -0.25f, 0.25f));
        }
    }
}
