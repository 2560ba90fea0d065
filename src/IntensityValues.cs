/*
 * Serializable settings: a starting intensity plus seven paired min and max integers, matched by
 * index.
 */
using UnityEngine;

[System.Serializable]
public class IntensityValues {
    public AudioHandler.Intensity starting = AudioHandler.Intensity.Intensity2;
    public int[] min = new int[] { 0, 2, 5, 15, 25, 35, 45 };
    public int[] max = new int[] { 5, 10, 20, 30, 40, 50, 60 };
}
