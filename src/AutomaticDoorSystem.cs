using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Swings doorTransform about its local Y axis between 0 and 110 degrees. door records which end
/// was last reached exactly. A swing starts by setting it to the end the door leaves, which also
/// ends a swing the other way.
/// </summary>
public class AutomaticDoorSystem : MonoBehaviour
{
    public Transform doorTransform;
    public Door door;
    [Range(1, 100)]
    public float speed = 10f;

    public enum Door
    {
        Open,
        Close
    }

    public void OpenDoor()
    {
        door = Door.Close;
        StartCoroutine(DoorOpen());
    }
    public void CloseDoor()
    {
        door = Door.Open;
        StartCoroutine(DoorClose());
    }

    /// <summary>
    /// Each run takes one step, yields a frame, then starts a fresh run until the open rotation is
    /// reached. The step is deltaTime*10*speed degrees: speed 10 at 60 fps is about 1.67 degrees,
    /// so about 66 frames to open.
    /// </summary>
    IEnumerator DoorOpen()
    {
        doorTransform.localRotation = Quaternion.RotateTowards(doorTransform.localRotation, Quaternion.Euler(0f, 110f, 0f), Time.deltaTime * 10 * speed);

        // Equals is an exact comparison, so the state changes only when RotateTowards lands on the
        // target itself.
        if (doorTransform.localRotation.Equals(Quaternion.Euler(0f, 110f, 0f)))
        {
            door = Door.Open;
        }
        yield return null;

        if (!door.Equals(Door.Open))
        {
            StartCoroutine(DoorOpen());
        }
        else
        {
            StopCoroutine(DoorOpen());
        }
    }

    IEnumerator DoorClose()
    {
        doorTransform.localRotation = Quaternion.RotateTowards(doorTransform.localRotation, Quaternion.Euler(0f, 0f, 0f), Time.deltaTime * 10 * speed);

        if (doorTransform.localRotation.Equals(Quaternion.Euler(0f, 0f, 0f)))
        {
            door = Door.Close;
        }
        yield return null;

        if (!door.Equals(Door.Close))
        {
            StartCoroutine(DoorClose());
        }
        else
        {
            StopCoroutine(DoorClose());
        }
    }


}
