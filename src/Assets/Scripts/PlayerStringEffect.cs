/*
 * Each time Exec is called, keeps this rigidbody 0.1 units from the target along their current
 * direction and turns it to point along that direction.
 */
using UnityEngine;

public class PlayerStringEffect : MonoBehaviour {

    private const float OFFSET = 0.1f;

    public Rigidbody2D target;
    private Rigidbody2D body;

	// Use this for initialization
	void Awake () {
        body = this.gameObject.GetComponent<Rigidbody2D>();
	}
	
    public void Exec() {

        Vector2 target = this.target.position;
        Vector2 thisPos = body.position;

        Vector2 vec = thisPos - target;

        body.MovePosition(target + vec.normalized * OFFSET);
        
        float angle = 360.0f - Mathf.Atan2(vec.x, vec.y) * Mathf.Rad2Deg;

        body.MoveRotation(angle);

    }


}
