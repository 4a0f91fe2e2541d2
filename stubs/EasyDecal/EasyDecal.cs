// Stand-in for Easy Decal (ch.sycoforge.Decal): a decal component that only holds its Baked flag.
using UnityEngine;

namespace ch.sycoforge.Decal
{
    public class EasyDecal : MonoBehaviour
    {
        public bool Baked { get; set; }
    }
}
