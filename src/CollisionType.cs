/*
 * Tags a GameObject with the collision action it should trigger.
 */
using UnityEngine;

public class CollisionType : MonoBehaviour
{
    public TypeOfCollisionAction typeOfCollision;
}
