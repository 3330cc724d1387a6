/*
 * Forwards one call to Exec on each PlayerStringEffect in body, in array order.
 */
using UnityEngine;

public class PlayerStringEffectControl : MonoBehaviour
{
    public PlayerStringEffect[] body;

    public void SetVelocity(Rigidbody2D tgt)
    {
        for (int i = 0; i < body.Length; i++)
        {
            body[i].Exec();
        }
    }
}
