/*
 * Builds the send/receive page's whole visual tree in code: a header, a scrolling area whose step
 * content is swapped by a converter, two alternative bottom button bars, and full-screen overlays.
 * InitializeComponent registers the step selector in the page Resources first, because the helpers
 * it calls afterwards look that selector up through StaticResource. Nearly every control binds to
 * properties of the page's BindingContext, so what appears is driven by view model flags such as
 * CurrentStage, HasSubmittedOrder, HasPaidOrder and IsBusy. The two web view handlers move the
 * payment flow forward from inside the embedded payment page.
 */
using System;
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.View.Resources.TemplateSelector;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive {
	public partial class SendReceivePage : ContentPage {
		/// <summary>
		/// Created in CreateStepSelector and used as step 5, with its Source bound to PaymentUrl;
		/// it is the only step view held in a field.
		/// </summary>
		Xamarin.Forms.WebView WebView;
		ScrollView Scroll;
		Specification.SpecificationKey Key;

		void InitializeComponent ()
		{
			// Must be assigned before the layout is built, because CreateStepsLayout fetches
			// "StepSelector" through StaticResource, which searches the page's Resources before
			// the application's dictionary.
			Resources = new ResourceDictionary {
				{ "StepSelector", CreateStepSelector () }
			};

			// Row 0 holds the header, rows 1 and 2 hold the step content (row 2 takes all
			// remaining height), and row 3 holds the bottom buttons.
			var root = new Grid {
				ColumnSpacing = 10,
				RowSpacing = 0,
				BackgroundColor = StaticResource<Color> ("GreyBackground"),
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto },
				},
			};

			var header = new Controls.AppHeader { Style = StaticResource<Style> ("Header") };
			Grid.SetRow (header, 0);
			root.Children.Add (header);

			Scroll = new ScrollView { Content = CreateStepsLayout () };
			Grid.SetRow (Scroll, 1);
			// Spans the auto row and the star row, so the scroll view fills all space between the
			// header and the buttons.
			Grid.SetRowSpan (Scroll, 2);
			root.Children.Add (Scroll);

			// Sits in row 2 aligned to its top, and is added after the scroll view, so this 1-unit
			// line draws over the scroll view's content.
			var separator = new BoxView {
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = StaticResource<Color> ("PaleGreyLine"),
			};
			Grid.SetRow (separator, 2);
			root.Children.Add (separator);

			var stepButtons = CreateStepButtons ();
			Grid.SetRow (stepButtons, 3);
			root.Children.Add (stepButtons);

			// Shares row 3 with the step buttons; their bindings to HasSubmittedOrder (through
			// Toggle) and HasPaidOrder decide which bar shows.
			var confirmationButtons = CreateConfirmationButtons ();
			Grid.SetRow (confirmationButtons, 3);
			root.Children.Add (confirmationButtons);

			// Overlays are added after the content in this order so that later children draw on
			// top. The main menu covers the My Lorredex menu, which covers the loading indicator
			// and the key.
			Key = new Specification.SpecificationKey { IsVisible = false };
			SpanContentRows (Key);
			root.Children.Add (Key);

			var loadingIndicator = new Controls.FullscreenLoadingIndicator ();
			SpanContentRows (loadingIndicator);
			loadingIndicator.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsBusy"));
			root.Children.Add (loadingIndicator);

			var myLorredexMenu = new MyLorredexMenu ();
			SpanContentRows (myLorredexMenu);
			myLorredexMenu.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsMyLorredexMenuActive"));
			root.Children.Add (myLorredexMenu);

			var mainMenu = new MainMenu ();
			SpanContentRows (mainMenu);
			mainMenu.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsMenuActive"));
			root.Children.Add (mainMenu);

			Content = root;
		}

		SendReceiveStepSelector CreateStepSelector ()
		{
			var stepSelector = new SendReceiveStepSelector ();

			var addresses = new SendReceiveAddresses ();
			// Each step view gets its binding context from a property of the page's context, here
			// Addresses for step 1.
			addresses.SetBinding (BindableObject.BindingContextProperty, new Binding ("Addresses"));
			stepSelector.Step1 = addresses;

			var specification = new SendReceiveSpecification ();
			specification.SetBinding (BindableObject.BindingContextProperty, new Binding ("Specification"));
			specification.SetBinding (SendReceiveSpecification.ShowServiceOptionsCommandProperty, new Binding ("ShowServiceOptionsCommand"));
			stepSelector.Step2 = specification;

			var orderDetails = new SendReceiveOrderDetails ();
			orderDetails.SetBinding (BindableObject.BindingContextProperty, new Binding ("OrderDetails"));
			stepSelector.Step3 = orderDetails;

			var basketConfirmation = new SendReceiveBasketConfirmation ();
			basketConfirmation.SetBinding (BindableObject.BindingContextProperty, new Binding ("BasketConfirmation"));
			stepSelector.Step4 = basketConfirmation;

			WebView = new Xamarin.Forms.WebView ();
			WebView.SetBinding (Xamarin.Forms.WebView.SourceProperty, new Binding ("PaymentUrl"));
			stepSelector.Step5 = WebView;

			// Unlike steps 1 to 4, this view has no BindingContext binding of its own.
			stepSelector.Step6 = new SendReceivePaymentConfirmation ();

			return stepSelector;
		}

		StackLayout CreateStepsLayout ()
		{
			// Columns are 20, star and 40 wide. Rows are 40, auto and auto: back arrow and title
			// on row 0, stepper on row 1, step title on row 2.
			var titleGrid = new Grid {
				BackgroundColor = StaticResource<Color> ("White"),
				Style = StaticResource<Style> ("PageTitleGrid"),
				RowSpacing = 0,
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength (20) },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength (40) },
				},
				RowDefinitions = {
					new RowDefinition { Height = new GridLength (40) },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
				},
			};

			var backArrow = new SvgCachedImage {
				Source = (ImageSource) new FFImageLoading.Forms.ImageSourceConverter ().ConvertFromInvariantString ("resource://Lorredex.Consumer.Mobile.View.assets.icons.arrows.back_arrow_grey.svg"),
				Style = StaticResource<Style> ("BackArrow"),
			};
			var backTap = new TapGestureRecognizer ();
			backTap.Tapped += NavigateBack_Tapped;
			backArrow.GestureRecognizers.Add (backTap);
			titleGrid.Children.Add (backArrow);

			var title = new Label {
				Style = StaticResource<Style> ("H1Strong"),
				VerticalOptions = LayoutOptions.Center,
			};
			title.SetBinding (Label.TextProperty, TranslatedLocale ("send_receive.send_receive.title"));
			Grid.SetColumn (title, 1);
			titleGrid.Children.Add (title);

			var stepper = new Controls.StepperView {
				HeightRequest = 40,
				Style = new Style (typeof (Controls.StepperView)) {
					Triggers = { HiddenWhenOrderSubmitted (typeof (Controls.StepperView)) },
				},
			};
			// The count is fixed at 4, while CreateStepSelector defines six step views.
			stepper.SetValue (Controls.StepperView.StepCountProperty, 4);
			stepper.SetBinding (Controls.StepperView.CurrentStepProperty, new Binding ("CurrentStep"));
			Grid.SetRow (stepper, 1);
			Grid.SetColumnSpan (stepper, 3);
			titleGrid.Children.Add (stepper);

			// The label renders the number, a dot and a space, then the translated title, so
			// CurrentStep 2 with a title T gives "2. T".
			var stepNumber = new Span ();
			stepNumber.SetBinding (Span.TextProperty, new Binding ("CurrentStep"));
			var stepName = new Span ();
			stepName.SetBinding (Span.TextProperty, new Binding ("StepTitle", converter: StaticResource<IValueConverter> ("Translator")));

			var stepTitle = new Label {
				HeightRequest = 24,
				FormattedText = new FormattedString {
					Spans = { stepNumber, new Span { Text = ". " }, stepName },
				},
				Style = new Style (typeof (Label)) {
					BasedOn = StaticResource<Style> ("H2StrongLorredexBlue1"),
					Triggers = { HiddenWhenOrderSubmitted (typeof (Label)) },
				},
			};
			Grid.SetRow (stepTitle, 2);
			Grid.SetColumnSpan (stepTitle, 3);
			titleGrid.Children.Add (stepTitle);

			var stepContent = new ContentView ();
			// The StepSelector converter maps CurrentStage to one of the views built once in
			// CreateStepSelector, so the same view instances are reused each time a stage is
			// shown.
			stepContent.SetBinding (ContentView.ContentProperty, new Binding ("CurrentStage", converter: StaticResource<IValueConverter> ("StepSelector")));

			return new StackLayout {
				Spacing = 0,
				Children = { titleGrid, stepContent },
			};
		}

		Grid CreateStepButtons ()
		{
			// The star columns split the leftover width 1:2:3. For example, a 360-wide phone loses
			// 30 to margins and 60 to four 15-unit gaps, leaving 270, which gives 45, 90 and 135.
			var grid = new Grid {
				BackgroundColor = StaticResource<Color> ("White"),
				RowSpacing = 0,
				ColumnSpacing = OnIdiom (20, 15),
				RowDefinitions = {
					new RowDefinition { Height = new GridLength (1) },
					new RowDefinition { Height = new GridLength (OnIdiom (38, 20)) },
					new RowDefinition { Height = new GridLength (40) },
					new RowDefinition { Height = new GridLength (OnIdiom (38, 20)) },
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength (OnIdiom (50, 15)) },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength (3, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength (OnIdiom (50, 15)) },
				},
			};
			// Bound to HasSubmittedOrder through the Toggle converter, while the confirmation bar
			// binds HasPaidOrder directly.
			grid.SetBinding (VisualElement.IsVisibleProperty, new Binding ("HasSubmittedOrder", converter: StaticResource<IValueConverter> ("Toggle")));

			var line = new BoxView { BackgroundColor = StaticResource<Color> ("PaleGreyLine") };
			Grid.SetColumnSpan (line, 5);
			grid.Children.Add (line, 0, 0);

			var feedbackButton = new Button {
				Style = StaticResource<Style> ("SecondaryButton"),
				Text = "?",
			};
			feedbackButton.SetBinding (Button.CommandProperty, new Binding ("FeedbackCommand"));
			grid.Children.Add (feedbackButton, 1, 2);

			var clearButton = new Button { Style = StaticResource<Style> ("SecondaryButton") };
			clearButton.SetBinding (Button.CommandProperty, new Binding ("ClearCommand"));
			clearButton.SetBinding (Button.TextProperty, TranslatedLocale ("send_receive.send_receive.step_one.clear_all"));
			grid.Children.Add (clearButton, 2, 2);

			var proceedButton = new Button { Style = StaticResource<Style> ("PrimaryButton") };
			proceedButton.SetBinding (Button.CommandProperty, new Binding ("ProceedCommand"));
			proceedButton.SetBinding (VisualElement.IsVisibleProperty, new Binding ("ShowProceedButton"));
			// The tap runs ProceedCommand and also raises Clicked to Button_Clicked.
			proceedButton.Clicked += Button_Clicked;
			proceedButton.SetBinding (Button.TextProperty, TranslatedLocale ("send_receive.send_receive.step_one.proceed"));
			grid.Children.Add (proceedButton, 3, 2);

			var selectServiceHint = new Label {
				Style = StaticResource<Style> ("Body"),
				TextColor = StaticResource<Color> ("LorredexBlue1"),
				HorizontalTextAlignment = TextAlignment.Center,
			};
			selectServiceHint.SetBinding (Label.TextProperty, TranslatedLocale ("send_receive.send_receive.step_one.select_service_option_above"));
			// Shares cell (3, 2) with the proceed button and binds the same ShowProceedButton flag
			// through Toggle, so that flag picks which of the two occupies the cell.
			selectServiceHint.SetBinding (VisualElement.IsVisibleProperty, new Binding ("ShowProceedButton", converter: StaticResource<IValueConverter> ("Toggle")));
			grid.Children.Add (selectServiceHint, 3, 2);

			return grid;
		}

		Grid CreateConfirmationButtons ()
		{
			// Two equal star columns split the width evenly between the FAQs and view order
			// buttons, inside 15-unit side margins.
			var grid = new Grid {
				BackgroundColor = StaticResource<Color> ("White"),
				RowSpacing = 0,
				ColumnSpacing = 15,
				RowDefinitions = {
					new RowDefinition { Height = new GridLength (1) },
					new RowDefinition { Height = new GridLength (20) },
					new RowDefinition { Height = new GridLength (40) },
					new RowDefinition { Height = new GridLength (20) },
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength (15) },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength (15) },
				},
			};
			grid.SetBinding (VisualElement.IsVisibleProperty, new Binding ("HasPaidOrder"));

			var line = new BoxView { BackgroundColor = StaticResource<Color> ("PaleGreyLine") };
			Grid.SetColumnSpan (line, 4);
			grid.Children.Add (line, 0, 0);

			var faqsButton = new Button { Style = StaticResource<Style> ("SecondaryButton") };
			faqsButton.SetBinding (Button.CommandProperty, new Binding ("ViewFAQsCommand"));
			faqsButton.SetBinding (Button.TextProperty, TranslatedLocale ("send_receive.send_receive.confirmation.faqs"));
			grid.Children.Add (faqsButton, 1, 2);

			var viewOrderButton = new Button { Style = StaticResource<Style> ("PrimaryButton") };
			viewOrderButton.SetBinding (Button.CommandProperty, new Binding ("ViewOrderCommand"));
			viewOrderButton.SetBinding (Button.TextProperty, TranslatedLocale ("send_receive.send_receive.confirmation.view_order"));
			grid.Children.Add (viewOrderButton, 2, 2);

			return grid;
		}

		/// <summary>
		/// While HasSubmittedOrder is true, the trigger hides the control and requests zero height.
		/// When the flag turns false, the setters are undone. Each call returns a new trigger for
		/// the given target type.
		/// </summary>
		static DataTrigger HiddenWhenOrderSubmitted (Type targetType)
		{
			return new DataTrigger (targetType) {
				Binding = new Binding ("HasSubmittedOrder"),
				Value = true,
				Setters = {
					new Setter { Property = VisualElement.IsVisibleProperty, Value = false },
					new Setter { Property = VisualElement.HeightRequestProperty, Value = 0d },
				},
			};
		}

		/// <summary>
		/// Covers rows 1 to 3, leaving header row 0 uncovered so the header stays visible above any
		/// overlay.
		/// </summary>
		static void SpanContentRows (Xamarin.Forms.View view)
		{
			Grid.SetRow (view, 1);
			Grid.SetRowSpan (view, 3);
		}

		static double OnIdiom (double tablet, double other)
		{
			// Only tablets get the first value; every other idiom, phone included, gets the
			// second.
			return Device.Idiom == TargetIdiom.Tablet ? tablet : other;
		}

		Binding TranslatedLocale (string translationKey)
		{
			// The binding source is Locale and the key travels as the converter parameter, so a
			// change to Locale reruns the Translator and every text bound this way is translated
			// again.
			return new Binding ("Locale", converter: StaticResource<IValueConverter> ("Translator"), converterParameter: translationKey);
		}

		T StaticResource<T> (string key)
		{
			// The page dictionary is checked first so the locally registered StepSelector is
			// found; a value of another type makes the cast throw InvalidCastException.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return (T) value;
			return (T) Application.Current.Resources [key];
		}

		void OnWebViewNavigating (object sender, WebNavigatingEventArgs e)
		{
			// This is a case-sensitive substring test, so any URL containing "completed" anywhere
			// matches.
			if (e.Url.Contains ("completed")) {
				var viewModel = (SendReceiveViewModel) BindingContext;
				// The navigation event args are passed as the command parameter.
				viewModel.ProceedCommand.Execute (e);

				// Cancelling stops the web view from loading the matched URL itself.
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Casts Parent to Grid, so the handler throws InvalidCastException if the parent is any
		/// other type.
		/// </summary>
		void OnPaymentUrlLoaded(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
			//this works because Payment block is in its LAST step!
			//otherways it would cause problems
			((Grid)Parent).RowSpacing = 0;
		}
	}
}
