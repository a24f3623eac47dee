/*
 * Holds an immutable pair of layout definitions, one for the visual content area and one for the
 * chat area, and gives the pair value equality. The constructor rejects null for either
 * definition, so the equality and hash members can call into both definitions without null checks.
 */
using System;

namespace V5Lite.Layout
{
    /// <summary>
    /// ビデオエリアとチャットエリアの定義を保持するクラス
    /// </summary>
    public class ContentsBaseAreaDefinitionSet
    {
        /// <summary>
        /// 画像エリアの定義クラス
        /// </summary>
        public Definition VisualContentAreaDefinition { get; private set; }

        /// <summary>
        /// チャットエリアの定義クラス
        /// </summary>
        public Definition ChatAreaDefinition { get; private set; }

        public ContentsBaseAreaDefinitionSet( Definition videoDefinition, Definition chatDefinition )
        {
            if( videoDefinition == null )
            {
                throw new ArgumentNullException( "videoDefinition is null." );
            }

            if( chatDefinition == null )
            {
                throw new ArgumentNullException( "chatDefinition is null." );
            }

            VisualContentAreaDefinition = videoDefinition;
            ChatAreaDefinition = chatDefinition;
            return;
        }

        public override bool Equals( object obj )
        {
            // Requiring the exact same runtime type means an instance of a derived class never
            // equals a base instance, even with equal definitions.
            if( obj == null || this.GetType() != obj.GetType() )
            {
                return false;
            }

            ContentsBaseAreaDefinitionSet target = obj as ContentsBaseAreaDefinitionSet;
            if( target == null )
            {
                return false;
            }

            return Equals( target );
        }

        public bool Equals( ContentsBaseAreaDefinitionSet defSet )
        {
            if( defSet == null )
            {
                return false;
            }

            return ( VisualContentAreaDefinition.Equals( defSet.VisualContentAreaDefinition ) && ChatAreaDefinition.Equals( defSet.ChatAreaDefinition ) );
        }

        public override int GetHashCode()
        {
            // XOR of the two definition hashes. Swapping the video and chat definitions gives the
            // same hash, but Equals still tells such sets apart because it compares each area only
            // with its counterpart.
            return ( VisualContentAreaDefinition.GetHashCode() ^ ChatAreaDefinition.GetHashCode() );
        }
    }
}
