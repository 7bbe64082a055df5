/*
 * Holds a serialized, inspector-assigned list of Shader references and has no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LORSAFEN.Util
{
    public class GatherShader : MonoBehaviour
    {
        [SerializeField]
        private List<Shader> mShaderList;
    }
}
