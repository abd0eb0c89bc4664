// Stand-in for the Standard Assets image effects: plain camera components that keep their enabled state and draw nothing.
using UnityEngine;

public class Blur : MonoBehaviour
{
}

public class SSAOEffect : MonoBehaviour
{
}

public class GlobalFog : MonoBehaviour
{
}
