/*
 * Keeps its object alive across scene loads, then calls Initialized, whose body is empty.
 */
using UnityEngine;

public class GameManagerInstance : SingletonBehaviour<GameManagerInstance>
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        Initialized();
    }

    void Initialized(){

    }

}
