/*
 * Makes the attached Light flicker by setting its intensity each frame from a shifting window of
 * random values.
 */
using UnityEngine;

public class Ambiance_Fire : MonoBehaviour
{
  private float[] smoothing = new float[40];
  public UnityEngine.Light firelight;

  void Start()
  {
    for(int i = 0; i < smoothing.Length; i++)
      smoothing[i] = 0;
  }

  void Update()
  {
    float total = 0;
 
    for(int i = 1; i < smoothing.Length; i++)
    {
      smoothing[i-1] = smoothing[i];
      total += smoothing[i-1];
    }

    smoothing[smoothing.Length - 1] = Random.value;
    total += smoothing[smoothing.Length - 1];

    GetComponent<Light>().intensity = total /smoothing.Length;
  }
}
