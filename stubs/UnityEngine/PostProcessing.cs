// Stand-in for the parts of the post-processing package that src lacks: the profile's depth of field
// settings, which the camera scripts read and write, and the destroy helper.
using System;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
    }

    [Serializable]
    public class DepthOfFieldModel
    {
        [Serializable]
        public struct Settings
        {
            public float focusDistance;
        }

        [SerializeField] Settings m_Settings = new Settings { focusDistance = 10f };

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) { Object.Destroy(obj); }
    }
}
