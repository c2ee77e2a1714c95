// Stand-in for Unity's legacy Post Processing Stack profile (UnityEngine.PostProcessing): src/ only holds a reference; empty asset.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject { }
}
