using UnityEngine;
using Xunit;

public class DoorTests
{
    [Fact]
    public void OpenDoorSwingsTo110DegreesAndCloseDoorBringsItBack()
    {
        Engine.Reset();
        var go = new GameObject("Door");
        go.SetActive(false);
        var door = go.AddComponent<AutomaticDoorSystem>();
        door.doorTransform = go.transform;
        door.speed = 10;
        door.door = AutomaticDoorSystem.Door.Close;
        go.SetActive(true);

        door.OpenDoor();
        int frames = 0;
        while (door.door != AutomaticDoorSystem.Door.Open && frames < 100) { Engine.Step(1f / 60f); frames++; }
        Assert.InRange(frames, 64, 68);
        Assert.Equal(Quaternion.Euler(0, 110, 0), go.transform.localRotation);
        Assert.Equal(AutomaticDoorSystem.Door.Open, door.door);

        door.CloseDoor();
        Engine.Run(1.5f);
        Assert.Equal(Quaternion.identity, go.transform.localRotation);
        Assert.Equal(AutomaticDoorSystem.Door.Close, door.door);
    }
}
