/*
 * When an object tagged Ball hits this one, it destroys that ball and has bulletManager spawn a
 * bullet.
 */
using UnityEngine;

public class FrameController : MonoBehaviour
{
    public BulletManager bulletManager;

    void Start()
    {
          
    }

    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("Ball"))
        {
            Destroy(coll.gameObject);
            bulletManager.SpawnBullet();
        }
    }
}
