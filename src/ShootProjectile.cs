/*
 * Each time the left mouse button is released, spawns a copy of the projectile here and pushes it
 * along this object's forward direction.
 */
using UnityEngine;

public class ShootProjectile : MonoBehaviour
{
  public Rigidbody projectile;

  void Start () {
  
  }
  
  void Update () {
    if (Input.GetMouseButtonUp(0)) {
      Rigidbody clone;
      clone = Instantiate(projectile, transform.position, Quaternion.identity);
      clone.AddForce(transform.TransformDirection(Vector3.forward) * 2000);
    }
  }
}
