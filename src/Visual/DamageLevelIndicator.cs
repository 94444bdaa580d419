using System;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A piece of wear on a fighter: Target is shown while the life share (0..1) is below
    /// MaxLifeLevel.
    /// </summary>
    [Serializable]
    public class DamageLevelIndicator
    {
        public float MaxLifeLevel;
        public Renderer Target;
    }
}
