/*
 * Component that exposes a StartGame method whose body performs no work.
 */
using UnityEngine;

public class StartSequence : MonoBehaviour
{
    public void StartGame()
    {
        

    }
}
