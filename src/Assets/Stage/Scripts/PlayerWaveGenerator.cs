/*
 * On the frame a touch begins, converts the touch to world space at depth -cam.z, which is the z =
 * 0 plane for a camera on the z axis. It then spawns a PlayerWave there as a child and applies its
 * impulses at once.
 */
using UnityEngine;

public class PlayerWaveGenerator : MonoBehaviour
{
    public GameObject prefPlayerWave;

    public void Exec(Camera cam)
    {
        if(!GameInput.GetTouchDown())
        {
            return;
        }

        Vector3 touchPos = GameInput.GetTouchWorldPosition(cam, -cam.transform.position.z);
        GameObject waveObj = Util.Instantiate(prefPlayerWave, touchPos, Quaternion.identity, transform);
        PlayerWave wave = waveObj.GetComponent<PlayerWave>();
        wave.HitAll(new Vector2(touchPos.x, touchPos.y));
    }
}
