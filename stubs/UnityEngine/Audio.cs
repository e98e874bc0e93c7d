// Stand-in for the engine's audio mixer snapshots, which the scripts only hold as fields.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object { }
}
