// Stand-in for the GameSparks SDK's GameSparksUnity component: placed in the first scene, it
// starts the backend (the local server in GSServer) and delivers its answers frame by frame.
using GameSparks.Core;
using UnityEngine;

public class GameSparksUnity : MonoBehaviour
{
    void Awake()
    {
        GSServer.Reset();
    }

    void Update()
    {
        GSServer.Update();
    }
}
