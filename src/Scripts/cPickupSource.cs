/*
 * Registers itself with the pickup manager on Awake and caches its transform as a pickup source of
 * the chosen kind.
 */
using UnityEngine;

public class cPickupSource : MonoBehaviour
{
    //Variables
    public cPickupManager.ePickupSource m_PickupSource = cPickupManager.ePickupSource.NOT_SET;
    
    //Transform
    [HideInInspector]
    public Transform m_Transform;


    //-----------------------------------------------   
    private void Awake()
    {
        Main.PickupManager.RegisterPickupSource(this);
        m_Transform = transform;
    }
}
