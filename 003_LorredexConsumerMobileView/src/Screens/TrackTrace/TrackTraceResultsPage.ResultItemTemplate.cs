/*
 * Builds in code the item template for the track-and-trace results, where each item is one run of
 * events. The item is a grid with an SVG icon and a title in the top row, a thin vertical line in
 * the first column, and a stack of event views below. Templates are inflated lazily by loader
 * objects. Each loader's parentValues array lists enclosing elements innermost first, so resource
 * lookups search outward to the page and then to application resources. Every event inside a run
 * is inflated from the page's "TrackTraceEvent" resource.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.View.Model.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.TrackTrace
{
    public partial class TrackTraceResultsPage : ContentPage
    {
        /// <summary>
        /// The template of a group's Items (CreateResultGroupTemplate): one run of events.
        /// </summary>
        private DataTemplate CreateResultItemTemplate()
        {
            // The loader must exist before the DataTemplate, which takes its method. parentValues
            // is filled afterwards because it holds the template itself. Lookups then try the
            // template first and the page second.
            var loader = new ResultTemplates.ResultTemplateLoader { root = this };
            var template = new DataTemplate(loader.LoadDataTemplate);
            loader.parentValues = new object[] { template, this };
            return template;
        }

        private sealed partial class ResultTemplates
        {
            internal sealed partial class ResultTemplateLoader
            {
                internal object[] parentValues;
                internal TrackTraceResultsPage root;

                internal object LoadDataTemplate()
                {
                    var grid = new Grid
                    {
                        BackgroundColor = (Color)FindResource("White"),
                        Padding = new Thickness(5, 5, 5, 0),
                        RowSpacing = 0,
                        ColumnSpacing = 10
                    };
                    // Column 0 is a fixed 50 units wide for the icon and line, and column 1 takes
                    // the rest. Row 0 is 50 high to match the icon, and row 1 sizes to the event
                    // stack.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var icon = new SvgCachedImage();
                    // SelfPath passes the whole item to the converter, which turns it into the
                    // icon source. The title binding below does the same to produce its text.
                    icon.SetBinding(CachedImage.SourceProperty,
                        new Binding(Binding.SelfPath, converter: (IValueConverter)FindResource("TrackTraceIcon")));
                    grid.Children.Add(icon);

                    var title = new Label
                    {
                        Style = (Style)FindResource("H2StrongLorredexBlue3"),
                        FontFamily = "Exo",
                        VerticalOptions = LayoutOptions.Center
                    };
                    title.SetBinding(Label.TextProperty,
                        new Binding(Binding.SelfPath, converter: (IValueConverter)FindResource("TrackTraceTitle")));
                    Grid.SetColumn(title, 1);
                    grid.Children.Add(title);

                    // Without a column set, the line stays in column 0 and is centred under the
                    // icon. Its 12-unit top margin leaves a gap below row 0.
                    var line = new BoxView
                    {
                        BackgroundColor = (Color)FindResource("TrackTraceLine"),
                        WidthRequest = 1,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, 12, 0, 0)
                    };
                    Grid.SetRow(line, 1);
                    Grid.SetRowSpan(line, 2);
                    grid.Children.Add(line);

                    // The -5 horizontal margin cancels the grid's 5-unit side padding, so event
                    // views reach both edges of the item.
                    var events = new StackLayout
                    {
                        Margin = new Thickness(-5, 0)
                    };
                    Grid.SetRow(events, 1);
                    Grid.SetColumnSpan(events, 2);
                    // Binding ItemsSource to the item itself means the item must be the enumerable
                    // of events it shows.
                    events.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(Binding.SelfPath));

                    var eventLoader = new EventTemplateLoader { root = root };
                    var eventTemplate = new DataTemplate(eventLoader.LoadDataTemplate);
                    // The event loader's lookup chain is eventTemplate, events, grid, then this
                    // loader's template and page. That is five entries, innermost first.
                    eventLoader.parentValues = WithParents(eventTemplate, events, grid);
                    BindableLayout.SetItemTemplate(events, eventTemplate);
                    grid.Children.Add(events);

                    return grid;
                }

                /// <summary>
                /// Only entries that are VisualElements are searched, so DataTemplate entries are
                /// skipped, and the first match wins. An unknown key throws KeyNotFoundException
                /// while the item is being built, not when the template is created.
                /// </summary>
                private object FindResource(string key)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }

                    var application = Xamarin.Forms.Application.Current;
                    if (application != null && application.Resources != null
                        && application.Resources.TryGetValue(key, out var applicationValue))
                    {
                        return applicationValue;
                    }

                    throw new KeyNotFoundException($"StaticResource not found for key {key}");
                }

                /// <summary>
                /// Given elements go first, then the existing parents. For example, three elements
                /// followed by two parents give a five-entry array.
                /// </summary>
                private object[] WithParents(params object[] elements)
                {
                    var values = new object[elements.Length + parentValues.Length];
                    elements.CopyTo(values, 0);
                    parentValues.CopyTo(values, elements.Length);
                    return values;
                }

                internal sealed partial class EventTemplateLoader
                {
                    internal object[] parentValues;
                    /// <summary>
                    /// The event template is read from the page's own Resources with the indexer.
                    /// Each call creates fresh content for one event.
                    /// </summary>
                    internal TrackTraceResultsPage root;

                    /// <summary>
                    /// One event: the page's TrackTraceEvent template.
                    /// </summary>
                    internal object LoadDataTemplate() => ((DataTemplate)root.Resources["TrackTraceEvent"]).CreateContent();
                }
            }
        }
    }
}
