/*
 * Resolves named colors from a registry that every instance shares, because both dictionaries are
 * static. A key of the form "name-style" is looked up in the result cache first. On a miss, the
 * base name's TemplateColor resolves itself against the whole registry, and ModifyColor turns the
 * color into an inverted, lighter or darker brush or a gradient before the result is cached.
 * Writing through the indexer clears the whole cache and raises "Item[]" so bindings on the
 * indexer re-read. The static helpers create a throwaway instance only to reach the indexer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ColorWheel.Controls;
using System.Windows.Media;
using System.Windows;

namespace ColorWheel.Controls
{
    public class ColorManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Keyed by TemplateColor.Name through Add, or by the indexer key through the setter.
        /// </summary>
        public static Dictionary<string, TemplateColor> m_dict = new Dictionary<string, TemplateColor>();
        /// <summary>
        /// Keyed by the full indexer string, suffix included; it holds resolved Colors, brushes or
        /// null.
        /// </summary>
        public static Dictionary<string, object> m_cached = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public ColorManager()
        {
            
        }

        public void ClearCache()
        {
            m_cached.Clear();
            // An empty property name tells listeners that every property changed.
            FirePropertyChanged("");
        }

        public void FirePropertyChanged(string name = "")
        {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The first registration of a name wins; later ones with the same name are ignored.
        /// </summary>
        public static void Add(TemplateColor a)
        {
            if (!m_dict.ContainsKey(a.Name))
                m_dict.Add(a.Name, a);
        }

        public static TemplateColor Get(string name)
        {
            if (m_dict.ContainsKey(name))
                return m_dict[name];
            return null;
        }

        /// <summary>
        /// The fresh instance holds no state of its own, so it reads the same static registry and
        /// cache. DependencyProperty.UnsetValue comes back for names that are not registered.
        /// </summary>
        public static object GetAt(string name)
        {
            var x = new ColorManager();
            return x[name];
        }

        /// <summary>
        /// A styled key such as "Accent-brush" resolves to a brush, not a Color, so it returns null
        /// here, as an unknown name does.
        /// </summary>
        public static Color? GetColor(string name)
        {
            var x = new ColorManager();
            var color = x[name];
            if (color is Color)
                return (Color)color;
            return null;
        }
        
        /// <summary>
        /// Reads the raw TemplateColor.Color values without resolving them through GetColor; this
        /// is the shape SetColors accepts back.
        /// </summary>
        public Dictionary<string, object> GetAllColors()
        {
            var x = new Dictionary<string, object>();
            foreach (var a in m_dict)
            {
                x.Add(a.Key, a.Value.Color);
            }
            return x;
        }

        /// <summary>
        /// Unregistered keys are skipped, and a value that is not a Color is stored as null by the
        /// as-cast. The cache is not cleared here, so the indexer keeps returning earlier results
        /// until ClearCache runs.
        /// </summary>
        public void SetColors(Dictionary<string, object> colors)
        {
            if (colors != null) 
            {
                foreach (var a in colors)
                {
                    if (m_dict.ContainsKey(a.Key)) 
                    {
                        m_dict[a.Key].Color = a.Value as Color?;
                    }
                }
            }
        }

        public static Brush GetSolidBrush(string name)
        {
            var x = new ColorManager();
            var t = new ColorToBrush();
            // Returns null when the converter's result is not a Brush.
            return t.Convert(x[name], typeof(SolidColorBrush), null, null) as Brush;
        }

        public object this[string fullname]
        {
            get
            {
                // UnsetValue stays as the result when the base name is not registered, and that
                // value is not cached.
                object outColor = DependencyProperty.UnsetValue;
                
                // split by name-modified
                string[] names = fullname.Split('-');

                // Splitting "Accent-darklight" gives ["Accent", "darklight"]; only the first two
                // segments are used, but the cache key is the whole string.
                if (m_cached.ContainsKey(fullname))
                {
                    outColor = m_cached[fullname];
                    // Cached brushes are cloned on the way out so that each caller gets its own
                    // instance.
                    if (outColor as Brush != null)
                        outColor = (outColor as Brush).Clone();
                }
                else if (m_dict.ContainsKey(names[0]))
                {
                    var colorRes = m_dict[names[0]];
                    if (colorRes != null)
                        outColor = colorRes.GetColor(m_dict);

                    // A style is applied only when resolution produced a Color. The style is
                    // lowercased, so "Accent-Brush" and "Accent-brush" give the same brush but are
                    // cached under separate keys.
                    if (names.Length > 1 && outColor != null && outColor is Color)
                    {      
                        var c = (Color)outColor;
                        string style = names[1].ToLower();
                        outColor = ModifyColor(c, style);
                    }

                    // Null and UnsetValue-free results are cached too, so a later change to m_dict
                    // is not seen until the cache is cleared. A brush is cached as a clone, so the
                    // caller does not share the cached instance either.
                    m_cached[fullname] = outColor as Brush != null ? (outColor as Brush).Clone() : outColor;
                }

                return outColor;
            }
            set
            {
                // set color for that name
                if (value as TemplateColor != null)
                {
                    // A TemplateColor is stored under the indexer key, replacing any existing
                    // entry, even if that key differs from its Name.
                    m_dict[fullname] = value as TemplateColor;
                }
                else if(value is Color)
                {
                    // A Color recolors an existing entry; an unregistered name throws
                    // KeyNotFoundException. Values of any other type leave the registry alone but
                    // still clear the cache and notify.
                    m_dict[fullname].Color = (Color)value;
                }

                // Each entry resolves with the whole registry passed to GetColor, so any cached
                // result may be stale after a change; the whole cache is dropped.
                m_cached.Clear();

                // fire event
                FirePropertyChanged("Item[]");
            }
        }

        protected object ModifyColor(Color c, string style)
        {
            object outColor;

            // "invert" is removed before the rest is matched, so "invertlight" inverts the color
            // and then lightens it.
            if (style.Contains("invert"))
            {
                c = c.Invert();
                style = style.Replace("invert", "");
            }
            
            // "brush", "light" and "dark" must match exactly; any other remainder, including an
            // empty one, builds a gradient.
            if (style == "brush")
            {
                outColor = new SolidColorBrush(c);
            }
            else if (style == "light")
            {
                outColor = new SolidColorBrush(c.Lighter());
            }
            else if (style == "dark")
            {
                outColor = new SolidColorBrush(c.Darker());
            }
            else
            {
                // gradient
                var grad = new LinearGradientBrush();

                // set new startpoints based on prefix keyword
                if (style.StartsWith("horizontal"))
                {
                    grad.StartPoint = new Point(0, 0.5);
                    grad.EndPoint = new Point(1, 0.5);
                }
                else
                {
                    grad.StartPoint = new Point(0.5, 0);
                    grad.EndPoint = new Point(0.5, 1);
                }

                // create gradient colors from postfix id
                if (style.EndsWith("darklight"))
                {
                    grad.GradientStops.Add(new GradientStop() { Color = c.Darker(), Offset = 0 });
                    grad.GradientStops.Add(new GradientStop() { Color = c.Lighter(), Offset = 1 });
                }
                else if (style.EndsWith("lightlighter"))
                {
                    grad.GradientStops.Add(new GradientStop() { Color = c.Lighter(), Offset = 0 });
                    grad.GradientStops.Add(new GradientStop() { Color = c.Lighter().Lighter(), Offset = 1 });
                }
                else if (style.EndsWith("darkdarker"))
                {
                    grad.GradientStops.Add(new GradientStop() { Color = c.Darker(), Offset = 0 });
                    grad.GradientStops.Add(new GradientStop() { Color = c.Darker().Darker(), Offset = 1 });
                }
                else
                {
                    // The fallback, for example "vertical", puts the lighter color at the top and
                    // the darker color at the bottom.
                    grad.GradientStops.Add(new GradientStop() { Color = c.Lighter(), Offset = 0 });
                    grad.GradientStops.Add(new GradientStop() { Color = c.Darker(), Offset = 1 });
                }
                outColor = grad;
            }

            return outColor;
        }
    }
}
