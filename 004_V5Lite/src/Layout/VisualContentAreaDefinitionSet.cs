/*
 * Immutable pair of Definition values for the whiteboard and video panes, both required non-null,
 * with value equality built on the Definitions' own Equals and GetHashCode.
 */
using System;

namespace V5Lite.Layout
{
    public class VisualContentAreaDefinitionSet
    {
        public Definition VideoDefinition { get; private set; }
        public Definition WhiteboardDefinition { get; private set; }

        public VisualContentAreaDefinitionSet(Definition whiteboardDefinition, Definition videoDefinition)
        {
            if (whiteboardDefinition == null)
            {
                throw new ArgumentNullException("whiteboardDefinition is null.");
            }
            if (videoDefinition == null)
            {
                throw new ArgumentNullException("videoDefinition is null.");
            }
            WhiteboardDefinition = whiteboardDefinition;
            VideoDefinition = videoDefinition;
        }

        /// <summary>
        /// Only an object of exactly this runtime type can compare equal; a subclass instance
        /// returns false before the typed overload runs.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            var other = obj as VisualContentAreaDefinitionSet;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        public bool Equals(VisualContentAreaDefinitionSet defSet)
        {
            if (defSet == null)
            {
                return false;
            }
            return WhiteboardDefinition.Equals(defSet.WhiteboardDefinition) && VideoDefinition.Equals(defSet.VideoDefinition);
        }

        /// <summary>
        /// XOR of the two hashes, so swapping the whiteboard and video definitions gives the same
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return WhiteboardDefinition.GetHashCode() ^ VideoDefinition.GetHashCode();
        }
    }
}
