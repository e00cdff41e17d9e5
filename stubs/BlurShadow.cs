// Stand-in for the shadow package's blur image effect, which CreateShadow adds to its shadow camera.
// Nothing is rendered here and the scripts set no field on it, so it is empty.
using UnityEngine;

public class BlurShadow : MonoBehaviour {}
