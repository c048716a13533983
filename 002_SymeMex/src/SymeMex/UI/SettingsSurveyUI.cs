using Java.Lang;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SymeMex.UI;
using SymeMex.Resources;
using System.Diagnostics;
using System.Runtime;
using Xamarin.Essentials;
using System.Timers;

namespace SymeMex.UI
{
	public partial class SettingsSurveyUI : Base
	{
		
		private void InitializeComponent()
		{
			Resources = new ResourceDictionary { MergedWith = typeof(Styles) };
			SetBinding(BindingContextProperty, new Binding("Settings", source: FindResource("Locator")));
			Title = Translate("SettingsHeadingSurveySettings");

			var content = new StackLayout { Margin = new Thickness(5) };

			label5 = HeadingLabel("SettingsHeadingSurveySettings");
			content.Children.Add(label5);

			label4 = new Label
			{
				Text = Translate("SettingsLabelSurvey"),
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				MinimumHeightRequest = 40,
				HorizontalOptions = LayoutOptions.Start,
				VerticalTextAlignment = TextAlignment.Center
			};
			buttonUseSurveySettings = new Switch
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start
			};
			buttonUseSurveySettings.SetBinding(Switch.IsToggledProperty, "UseSurveySettings");
			content.Children.Add(new Grid { Children = { label4, buttonUseSurveySettings } });

			NonSurveySettings = new StackLayout();
			NonSurveySettings.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("UseSurveySettings", BindingMode.TwoWay, (IValueConverter)FindResource("InvertBoolConverter")));
			NonSurveySettings.Children.Add(GreyLine());

			label6 = HeadingLabel("SettingsHeadingTimeout");
			NonSurveySettings.Children.Add(label6);

			label7 = SettingLabel("SettingsLabelTimeout");
			buttonTimeout = ToggleSwitch("UseIdleTimeout");
			buttonTimeout.Margin = new Thickness(0);
			NonSurveySettings.Children.Add(new Grid { Children = { label7, buttonTimeout } });

			label8 = SettingLabel("SettingsLabelIdle");
			edittextIdleTimeout = NumberEntry("IdleTimeout", "SettingsMinIdle", "SettingsLabelIdle");
			NonSurveySettings.Children.Add(new Grid { Children = { label8, edittextIdleTimeout } });

			label9 = SettingLabel("SettingsLabelPartial");
			buttonSubmitPartial = ToggleSwitch("SubmitPartial");
			NonSurveySettings.Children.Add(new Grid { Children = { label9, buttonSubmitPartial } });

			NonSurveySettings.Children.Add(GreyLine());

			label10 = HeadingLabel("SettingsHeadingLastPage");
			NonSurveySettings.Children.Add(label10);

			label11 = SettingLabel("SettingsLabelLastPage");
			buttonAutosubmitlast = ToggleSwitch("AutoSubmitLast");
			NonSurveySettings.Children.Add(new Grid { Children = { label11, buttonAutosubmitlast } });

			label12 = SettingLabel("SettingsLabelSubmitTime");
			edittextAutosubmitTime = NumberEntry("AutoSubmitTime", "SettingsMinSubmitTime", "SettingsLabelSubmitTime");
			NonSurveySettings.Children.Add(new Grid { Children = { label12, edittextAutosubmitTime } });

			content.Children.Add(NonSurveySettings);

			content.Children.Add(GreyLine());

			label13 = HeadingLabel("SettingsHeadingSubmitMessage");
			content.Children.Add(label13);

			label14 = new Label
			{
				Text = Translate("SettingsLabelSubmitMessage"),
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				LineBreakMode = LineBreakMode.WordWrap
			};
			Grid.SetColumn(label14, 0);
			segmentedbuttonSubmitMessage = new SegmentedButton { HorizontalOptions = LayoutOptions.End };
			Grid.SetColumn(segmentedbuttonSubmitMessage, 1);
			segmentedbuttonSubmitMessage.SetBinding(SegmentedButton.SubmittedProperty, new Binding("SubmitMessageType", BindingMode.TwoWay));
			var submitMessageGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				Children = { label14, segmentedbuttonSubmitMessage }
			};
			content.Children.Add(submitMessageGrid);

			textviewSubmitHeading = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				MinimumHeightRequest = 45,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start
			};
			textviewSubmitHeading.SetBinding(Label.TextProperty, "SubmitHeading");
			content.Children.Add(textviewSubmitHeading);

			edittextSubmitMessage = MessageEditor("SubmitMessage");
			edittextSubmitMessage.SetBinding(VisualElement.IsEnabledProperty, "SubmitMessageEnabled");
			content.Children.Add(edittextSubmitMessage);

			content.Children.Add(GreyLine());

			label16 = HeadingLabel("SettingsHeadingTimeoutMessage");
			content.Children.Add(label16);

			label17 = SettingLabel("SettingsLabelCountdownTime");
			edittextTimeouttime = NumberEntry("TimeoutMessageTime", "SettingsMinTimeoutMessageTime", "SettingsLabelCountdownTime");
			content.Children.Add(new Grid { Children = { label17, edittextTimeouttime } });

			label18 = SettingLabel("SettingsLabelCountdownMessage");
			content.Children.Add(label18);

			editTimeoutMessage = MessageEditor("TimeoutMessage");
			content.Children.Add(editTimeoutMessage);

			label99 = new Label
			{
				Text = Translate("SettingsLabelCountdownHint"),
				FontSize = 13,
				HorizontalOptions = LayoutOptions.Start
			};
			content.Children.Add(label99);

			scrollViewer1 = new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 0, 0, 0),
				VerticalOptions = LayoutOptions.StartAndExpand,
				Content = content
			};

			layout = new Frame
			{
				Margin = new Thickness(5),
				OutlineColor = Color.White,
				BackgroundColor = Color.White,
				MinimumWidthRequest = 700,
				CornerRadius = 10,
				Content = scrollViewer1
			};

			Content = layout;
		}

		private static string Translate(string key)
		{
			return (string)((IMarkupExtension)new UsingResxLocalization.ResourceExtension { Text = key }).ProvideValue(null);
		}

		private object FindResource(string key)
		{
			if (Resources.TryGetValue(key, out object value))
				return value;
			return Application.Current.Resources[key];
		}

		private BoxView GreyLine()
		{
			return new BoxView { Style = (Style)FindResource("GreyLine") };
		}

		private static Label HeadingLabel(string key)
		{
			return new Label
			{
				Text = Translate(key),
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Start
			};
		}

		private static Label SettingLabel(string key)
		{
			return new Label
			{
				Text = Translate(key),
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				MinimumHeightRequest = 45,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start
			};
		}

		private static Switch ToggleSwitch(string path)
		{
			var toggle = new Switch
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start
			};
			toggle.SetBinding(Switch.IsToggledProperty, new Binding(path, BindingMode.TwoWay));
			return toggle;
		}

		private static Entry NumberEntry(string path, string minKey, string labelKey)
		{
			var entry = new Entry
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 50,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)),
				FontAttributes = FontAttributes.Bold
			};
			entry.SetBinding(Entry.TextProperty, path);
			entry.Behaviors.Add(new ValidateTextBoxBehaviour
			{
				Min = Translate(minKey),
				Label = Translate(labelKey)
			});
			return entry;
		}

		private static Editor MessageEditor(string path)
		{
			var editor = new Editor
			{
				HeightRequest = 120,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = new Color(0.9490196108818054, 0.9647058844566345, 0.9686274528503418, 1d)
			};
			editor.SetBinding(Editor.TextProperty, path);
			return editor;
		}
	}
}
