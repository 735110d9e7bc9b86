/*
 * A ScriptableObject holding one music track's FMOD event, with a localized title and author,
 * which the music playlist reads.
 */
using FMODUnity;
using I2.Loc;
using UnityEngine;

namespace Cooking.Audio
{
    [CreateAssetMenu(fileName = "MusicObject", menuName = "Cooking/MusicObject", order = 0)]
    public class MusicObject : ScriptableObject
    {
        [EventRef(MigrateTo = "_audio")]
        public string audio;
        public EventReference _audio;

        public LocalizedString title;
        public LocalizedString author;
    }
}
