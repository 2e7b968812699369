/*
 * Holds one group's inspector-set collider points, per-point distances and line styling, plus
 * runtime references and an index that Unity does not serialize.
 */
using Alriria.Core;
using Alriria.Core.Data;
using Alriria.Core.Fluid;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

namespace Alriria.ChemQuest.Minigame
{
    [System.Serializable]
    public class LineTracingGroup
    {
        public List<Collider2D> points;
        public List<float> distanceToNextPoint;
        public float lineWidth;
        public Material lineMaterial;
        public Color color;

        [System.NonSerialized] public BezierCurve line;
        [System.NonSerialized] public GameObject handle;
        [System.NonSerialized] public GameObject startPosition;
        /// <summary>
        /// Starts at -1, outside any valid index into points.
        /// </summary>
        [System.NonSerialized] public int currentPoint = -1;
    }
}
