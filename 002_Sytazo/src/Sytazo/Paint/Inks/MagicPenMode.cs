/*
 * Pen mode for decorative inks. CreateDynamicInkBySetting picks an ImageDynamicInk for image ink;
 * otherwise it picks a RoadDynamicInk whose MagicStrokeInfo names RailwayStroke, RiverStroke or,
 * for any other type, GreatwallStroke, and every ink gets a fresh id. When the ink finishes, the
 * static element takes that id and is added to the slide and passed to InsertAddingOperation. The
 * static RiverStroke.IsDirectionInit flag is cleared both when a river ink starts and before one
 * is turned static.
 */
using System;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Settings;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 魔法笔模式
    /// </summary>
    public class MagicPenMode : PenMode
    {
        public MagicPenMode()
        {

        }

        protected MagicPenMode(ModeSettings modeSettings) : base(modeSettings)
        {

        }

        protected internal override void AddInkIntoSlide(DynamicInk dynamicInk)
        {
            //设定路径复原用的绘制方向
            if (dynamicInk is RoadDynamicInk roadDynamicInk
                && roadDynamicInk.StrokeType == InkType.River)
            {
                RiverStroke.IsDirectionInit = false;
            }
            // Unlike HardPenMode, the id is copied unconditionally, and the element must implement
            // IIdDefinition or the cast throws InvalidCastException.
            var element = dynamicInk.AsStatic();
            ((IIdDefinition)element).SetId(dynamicInk.InkId);

            this.CurrentSlide.Add(element);
            InsertAddingOperation(element);
        }

        protected override DynamicInk CreateDynamicInk()
        {
            var settings = this.CurrentSlide.GetSettings<InkBoardSettings>();
            return CreateDynamicInkBySetting(settings);
        }

        protected DynamicInk CreateDynamicInkBySetting(InkBoardSettings settings)
        {
            var scale = settings.InkScale;
            if (settings.InkType == InkType.Image)
                return new ImageDynamicInk(this.CurrentSlide, settings, scale)
                {
                    InkId = Guid.NewGuid().ToString("N")
                };
         
            MagicStrokeInfo strokeInfo;
            switch (settings.InkType)
            {
                case InkType.Railway:
                    strokeInfo = new MagicStrokeInfo(settings.InkType, typeof(RailwayStroke), scale);
                    break;
                case InkType.River:
                    strokeInfo = new MagicStrokeInfo(settings.InkType, typeof(RiverStroke), scale);
                    RiverStroke.IsDirectionInit = false;
                    break;
                default:
                    strokeInfo = new MagicStrokeInfo(settings.InkType, typeof(GreatwallStroke), scale);
                    break;
            }
            return new RoadDynamicInk(this.CurrentSlide, settings, strokeInfo)
            {
                InkId = Guid.NewGuid().ToString("N")
            };
        }
    }
}
