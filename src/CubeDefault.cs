using UnityEngine;

// The script on every block prefab.
public class CubeDefault : MonoBehaviour
{
}
