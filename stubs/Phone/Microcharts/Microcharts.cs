// Stand-in of Microcharts and Microcharts.Forms: the charts hold their entries; nothing is drawn.
// The console platform prints the entries.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value) { Value = value; }
        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; }
        public SKColor TextColor { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; }
        public float LabelTextSize { get; set; }
        public SKColor BackgroundColor { get; set; }
    }

    public class DonutChart : Chart { }
    public class RadialGaugeChart : Chart { }
}

namespace Microcharts.Forms
{
    public class ChartView : Xamarin.Forms.View
    {
        public Chart Chart { get; set; }
    }
}
