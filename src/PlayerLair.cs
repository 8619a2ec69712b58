/*
 * Keeps the last-awakened instance as a static singleton on top of Car.
 */
using UnityEngine;

public class PlayerLair : Car 
{
	private static PlayerLair instance;
    public static PlayerLair Instance
    {
        get{return instance;}
    }
    
    private void Awake()
    {
        instance = this;
    }
}
