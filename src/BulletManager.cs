using UnityEngine;

public class BulletManager : MonoBehaviour
{
    public GameObject bulletPref;

    private Vector3 firstPosition;
    private GameObject bullet;

    private void Start()
    {
        firstPosition = transform.position;
        SpawnBullet();
    }

    public void SpawnBullet()
    {
        bullet = Instantiate(bulletPref, transform.position, bulletPref.transform.rotation);
    }

    /// <summary>
    /// Moves to the first position plus additionalZ in z, with a new bullet there.
    /// </summary>
    public void Reset(float additionalZ)
    {
        Destroy(bullet);
        transform.position = new Vector3(firstPosition.x, firstPosition.y, firstPosition.z + additionalZ);
        SpawnBullet();
    }
}
