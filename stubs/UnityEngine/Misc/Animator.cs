// Stand-in for UnityEngine.Animator (Unity animation): nothing is animated and no animation events fire, so Play
// does nothing. StringToHash gives a stable hash of the name.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void Play(int stateNameHash)
        {
        }

        public static int StringToHash(string name)
        {
            // FNV-1a over the UTF-16 code units: the same name always gives the same hash, in every run.
            unchecked
            {
                var hash = (int)2166136261;
                foreach (var c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }

                return hash;
            }
        }
    }
}
