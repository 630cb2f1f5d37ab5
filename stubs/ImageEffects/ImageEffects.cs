// Stand-in for the camera image effects (Unity's standard-assets BloomAndLensFlares, Tonemapping and
// ColorCorrectionCurves, and the Amplify Color package): a plain stand-in, not the real packages. They
// are a renderer's effects; here they are empty components that the camera can find and switch off.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour
{
}

public class Tonemapping : MonoBehaviour
{
}

public class ColorCorrectionCurves : MonoBehaviour
{
}

public class AmplifyColorEffect : MonoBehaviour
{
}
