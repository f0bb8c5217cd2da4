/*
 * Named integer constants: LayerHelp holds Unity layer indices, and RenderLayer holds draw-order
 * values that stand in for depth, with higher values presumably drawn nearer the top.
 */
using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// Unity层枚举
    /// </summary>
    class LayerHelp
    {
        /// <summary>
        /// These are layer indices, so a mask is built by shifting, for example 1 &lt;&lt; Player.
        /// </summary>
        public const int Default = 0;
        public const int TransparentFx = 1;
        public const int UI = 5;
        public const int Player = 8;

    }

    /// <summary>
    /// 渲染层枚举，由于配置中的坐标只有x,y轴，于是有了渲染层
    /// </summary>
    public class RenderLayer
    {
        //地面地块1
        public const int Block = 1;

        //地面层2
        public const int MapLayer = 2;
      
        //装饰层3
        public const int Decorate = 3;
        
        //Box层
        public const int Box = 7;

        //可走区域
        public const int Moveprompt = 5;

        //移动实体层(靠近坐标更大的排前边)
        public const int EntityLayer = 6;

        //棺材层
        public const int Coffin = 7;

        //特效层
        public const int EffectLayer = 60;

        //掉落层
        public const int DropLayer = 70;

        public const int TextSpriteLayer = 99;

        //文字层最上
        public const int TextLayer = 100;
    }

}
