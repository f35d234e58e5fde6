/*
 * Builds, in code, the visual tree of a radio-button control template held in the ControlStyles
 * resource dictionary. The tree is a transparent, shadowless Frame holding a two-column Grid, with
 * a 16-unit indicator of two stacked ellipses in the first column and a ContentPresenter in the
 * second. __InitComponentRuntime instead fills the dictionary by parsing its XAML at run time.
 * LoadDataTemplate first creates every object and ties each to its position in ControlStyles.xaml
 * for visual diagnostics. It then names the ellipses, sets properties, attaches Checked and
 * Unchecked visual states to the Frame, and assembles the tree from the innermost ellipses
 * outward. The one resource lookup, the inner ellipse's fill, needs a service provider built from
 * parentValues, so that field must be set before the method runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Resources.Style
{
    public partial class ControlStyles : ResourceDictionary
    {
        /// <summary>
        /// Fills the dictionary by parsing the XAML resource that belongs to the ControlStyles type
        /// at run time, rather than building objects directly as LoadDataTemplate does.
        /// </summary>
        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Lorredex.Consumer.Mobile.View.Resources.Style.ControlStyles));
        }



        /// <summary>
        /// Holds what the template needs to build one instance. Each call to LoadDataTemplate
        /// creates new objects throughout, so controls built from the template share no visual
        /// elements.
        /// </summary>
        private sealed class RadioButtonTemplate
        {
            /// <summary>
            /// Ancestor objects appended after the template's own chain when the StaticResource
            /// target chain is built, so resource lookup can climb past the template. Must be
            /// non-null before LoadDataTemplate runs, since its Length is read.
            /// </summary>
            internal object[] parentValues;
            internal Lorredex.Consumer.Mobile.View.Resources.Style.ControlStyles root;

            public RadioButtonTemplate()
            {
            }



            /// <summary>
            /// Creates and returns a new Frame for the template. The steps run in a fixed order:
            /// create all objects, register names, set Frame properties and visual states, then
            /// build the tree from the ellipses outward, and finally set the layout as the Frame's
            /// content.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Xamarin.Forms.Setter checkedCheckSetter;
                // Each object is created inside RegisterSourceInfo so diagnostics tools can map it
                // back to its element and position in ControlStyles.xaml. The assignment inside
                // the call keeps the object for later use.
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(checkedCheckSetter = new Xamarin.Forms.Setter()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 196, 34);
                Xamarin.Forms.Setter checkedBorderSetter;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(checkedBorderSetter = new Xamarin.Forms.Setter()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 199, 34);
                Xamarin.Forms.VisualState checkedState;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(checkedState = new Xamarin.Forms.VisualState()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 194, 26);
                Xamarin.Forms.Setter uncheckedCheckSetter;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(uncheckedCheckSetter = new Xamarin.Forms.Setter()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 206, 34);
                Xamarin.Forms.Setter uncheckedBorderSetter;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(uncheckedBorderSetter = new Xamarin.Forms.Setter()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 209, 34);
                Xamarin.Forms.VisualState uncheckedState;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(uncheckedState = new Xamarin.Forms.VisualState()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 204, 26);
                Xamarin.Forms.VisualStateGroup checkedStatesGroup;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(checkedStatesGroup = new Xamarin.Forms.VisualStateGroup()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 193, 22);
                Xamarin.Forms.VisualStateGroupList stateGroups;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(stateGroups = new Xamarin.Forms.VisualStateGroupList()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 192, 18);
                Xamarin.Forms.ColumnDefinition indicatorColumn;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(indicatorColumn = new Xamarin.Forms.ColumnDefinition()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 219, 22);
                Xamarin.Forms.ColumnDefinition contentColumn;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(contentColumn = new Xamarin.Forms.ColumnDefinition()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 220, 22);
                Xamarin.Forms.Shapes.Ellipse borderEllipse;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(borderEllipse = new Xamarin.Forms.Shapes.Ellipse()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 226, 22);
                Xamarin.Forms.Xaml.StaticResourceExtension fillResource;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(fillResource = new Xamarin.Forms.Xaml.StaticResourceExtension()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 234, 30);
                Xamarin.Forms.Shapes.Ellipse checkEllipse;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(checkEllipse = new Xamarin.Forms.Shapes.Ellipse()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 233, 22);
                Xamarin.Forms.Grid indicatorGrid;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(indicatorGrid = new Xamarin.Forms.Grid()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 222, 18);
                Xamarin.Forms.ContentPresenter contentPresenter;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(contentPresenter = new Xamarin.Forms.ContentPresenter()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 240, 18);
                Xamarin.Forms.Grid layoutGrid;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(layoutGrid = new Xamarin.Forms.Grid()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 217, 14);
                Xamarin.Forms.Frame frame;
                Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((object)(frame = new Xamarin.Forms.Frame()),
                new global::System.Uri("Resources\\Style\\ControlStyles.xaml;assembly=Lorredex.Consumer.Mobile.View", global::System.UriKind.RelativeOrAbsolute), 185, 10);
                // The Frame gets its own name scope, so border and check resolve within this one
                // template instance, and two radio buttons built from the template do not see each
                // other's names.
                global::Xamarin.Forms.Internals.INameScope nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(frame, nameScope);
                global::Xamarin.Forms.Internals.INameScope nameScope1 = new global::Xamarin.Forms.Internals.NameScope();
                nameScope1.RegisterName("CheckedStates", checkedStatesGroup);
                nameScope1.RegisterName("Checked", checkedState);
                nameScope1.RegisterName("Unchecked", uncheckedState);
                nameScope.RegisterName("border", borderEllipse);
                // StyleId is set to the registered name only when nothing has set it yet, so an
                // existing StyleId is kept.
                if ((((Element)borderEllipse).StyleId == null))
                    ((Element)borderEllipse).StyleId = "border";
                nameScope.RegisterName("check", checkEllipse);
                if ((((Element)checkEllipse).StyleId == null))
                    ((Element)checkEllipse).StyleId = "check";
                // The Frame adds no visible chrome: transparent border and background, no shadow,
                // zero padding, and Start alignment on both axes so it sizes to its content.
                frame.SetValue(global::Xamarin.Forms.Frame.BorderColorProperty, global::Xamarin.Forms.Color.Transparent);
                frame.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.Transparent);
                frame.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                frame.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                frame.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                frame.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
                // Checked and Unchecked are the state names the VisualStateManager is asked for
                // when the button's checked status changes, so these names must match exactly for
                // the setters below to apply.
                checkedStatesGroup.Name = "CheckedStates";
                checkedState.Name = "Checked";
                // Setters reach their targets by name through the Frame's name scope, so check and
                // border must stay registered under these exact names. In the Checked state both
                // the dot and the ring are fully opaque.
                checkedCheckSetter.TargetName = "check";
                checkedCheckSetter.Property = Xamarin.Forms.VisualElement.OpacityProperty;
                checkedCheckSetter.Value = "1";
                // The string assignment is replaced at once by the double, so Value ends as 1.0,
                // the type OpacityProperty holds.
                checkedCheckSetter.Value = 1.0;
                ((IList<global::Xamarin.Forms.Setter>)checkedState.Setters).Add(checkedCheckSetter);
                checkedBorderSetter.TargetName = "border";
                checkedBorderSetter.Property = Xamarin.Forms.VisualElement.OpacityProperty;
                checkedBorderSetter.Value = "1";
                checkedBorderSetter.Value = 1.0;
                ((IList<global::Xamarin.Forms.Setter>)checkedState.Setters).Add(checkedBorderSetter);
                ((IList<global::Xamarin.Forms.VisualState>)checkedStatesGroup.States).Add(checkedState);
                // Unchecked hides the dot with opacity 0 and dims the ring to 0.4, so an unchecked
                // button still shows a faint outline.
                uncheckedState.Name = "Unchecked";
                uncheckedCheckSetter.TargetName = "check";
                uncheckedCheckSetter.Property = Xamarin.Forms.VisualElement.OpacityProperty;
                uncheckedCheckSetter.Value = "0";
                uncheckedCheckSetter.Value = 0.0;
                ((IList<global::Xamarin.Forms.Setter>)uncheckedState.Setters).Add(uncheckedCheckSetter);
                uncheckedBorderSetter.TargetName = "border";
                uncheckedBorderSetter.Property = Xamarin.Forms.VisualElement.OpacityProperty;
                uncheckedBorderSetter.Value = "0.4";
                uncheckedBorderSetter.Value = 0.4;
                ((IList<global::Xamarin.Forms.Setter>)uncheckedState.Setters).Add(uncheckedBorderSetter);
                ((IList<global::Xamarin.Forms.VisualState>)checkedStatesGroup.States).Add(uncheckedState);
                ((IList<global::Xamarin.Forms.VisualStateGroup>)stateGroups).Add(checkedStatesGroup);
                // Attaching the group list to the Frame puts the states on the template's root,
                // from which the setters reach down by name to the two ellipses.
                frame.SetValue(global::Xamarin.Forms.VisualStateManager.VisualStateGroupsProperty, stateGroups);
                // Adds a 4-unit margin on every side between the Frame edge and the indicator and
                // content.
                layoutGrid.SetValue(global::Xamarin.Forms.View.MarginProperty, new Thickness(4));
                // Column 0 is auto-sized, so it takes the 16-unit width of the indicator; column 1
                // is star-sized and takes whatever width is left for the content.
                indicatorColumn.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto"));
                layoutGrid.ColumnDefinitions.Add(indicatorColumn);
                contentColumn.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                layoutGrid.ColumnDefinitions.Add(contentColumn);
                // The indicator is a fixed 16 by 16 square, centred in its auto column. Both
                // ellipses are centred inside it, so they share one centre point.
                indicatorGrid.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 16.0);
                indicatorGrid.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 16.0);
                indicatorGrid.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                indicatorGrid.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // The ring has a white stroke and a transparent fill at the same 16 by 16 size as
                // its grid, so only its outline draws and the dot shows through it.
                borderEllipse.SetValue(global::Xamarin.Forms.Shapes.Shape.StrokeProperty, new global::Xamarin.Forms.BrushTypeConverter().ConvertFromInvariantString("White"));
                borderEllipse.SetValue(global::Xamarin.Forms.Shapes.Shape.FillProperty, new global::Xamarin.Forms.BrushTypeConverter().ConvertFromInvariantString("Transparent"));
                borderEllipse.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 16.0);
                borderEllipse.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 16.0);
                borderEllipse.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                borderEllipse.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                ((IList<global::Xamarin.Forms.View>)indicatorGrid.Children).Add(borderEllipse);
                // The dot's fill comes from the LorredexBlue1Brush resource, resolved once here.
                // The key must exist in a dictionary reachable from the target chain for the
                // lookup to succeed.
                fillResource.Key = "LorredexBlue1Brush";
                // The service provider gives the markup extension a target provider, a reference
                // provider, a type resolver and a line-info provider. service1 and service2 refer
                // to the same object as service.
                var service = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                var service1 = service;
                var xvtarg = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
                // The target chain puts the dot and its ancestors first, innermost outward, then
                // parentValues. Example: with two parent values, objarr has 6 slots: check,
                // indicatorGrid, layoutGrid and frame, then the two parent values at index 4 and
                // 5.
                var len = parentValues.Length;
                var objarr = new object[len + 4];
                global::System.Array.Copy(parentValues, 0, objarr, 4, len);
                objarr[0] = checkEllipse;
                objarr[1] = indicatorGrid;
                objarr[2] = layoutGrid;
                objarr[3] = frame;
                // Names Shape.FillProperty as the target property and passes the Frame's name
                // scope, so the extension treats the dot's Fill as the value it is providing and
                // can resolve names in this instance.
                var nsvtarg = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(objarr, global::Xamarin.Forms.Shapes.Shape.FillProperty, nameScope);
                global::Xamarin.Forms.Xaml.IReferenceProvider nsprov = nsvtarg;
                service1.Add(xvtarg, nsvtarg);
                service.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), nsprov);
                var service2 = service;
                var xmlrs = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
                // Prefix map for resolving type names during the lookup: the empty prefix maps to
                // the Forms schema, x to the XAML schema, and controls to the app's Controls
                // namespace, searched in this assembly.
                var xmlname = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                xmlname.Add("", "http://xamarin.com/schemas/2014/forms");
                xmlname.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                xmlname.Add("controls", "clr-namespace:Lorredex.Consumer.Mobile.View.Controls");
                service2.Add(xmlrs, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(xmlname, typeof(RadioButtonTemplate).GetTypeInfo().Assembly));
                // Points any error raised during the lookup at the dot's Fill attribute in the
                // XAML source.
                service.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(234, 30)));
                var valueStatic = ((global::Xamarin.Forms.Xaml.IMarkupExtension)fillResource).ProvideValue(service);
                // The cast fails if the value stored under that key is not a Brush.
                checkEllipse.Fill = (global::Xamarin.Forms.Brush)valueStatic;
                // The dot is 8 by 8, centred in the 16 by 16 indicator, which leaves a gap of (16
                // - 8) / 2 = 4 units between it and the ring on each side.
                checkEllipse.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 8.0);
                checkEllipse.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 8.0);
                checkEllipse.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                checkEllipse.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                ((IList<global::Xamarin.Forms.View>)indicatorGrid.Children).Add(checkEllipse);
                ((IList<global::Xamarin.Forms.View>)layoutGrid.Children).Add(indicatorGrid);
                // The ContentPresenter sits in column 1, beside the indicator, and shows the radio
                // button's own content.
                contentPresenter.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                ((IList<global::Xamarin.Forms.View>)layoutGrid.Children).Add(contentPresenter);
                // Setting the Frame's content last joins the finished layout to the root. The
                // Frame returned here is the one created at the start of this call.
                frame.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, layoutGrid);
                return frame;
            }
        }
    }
}
