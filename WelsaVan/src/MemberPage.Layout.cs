/*
 * Builds the member page's UI in code and sets it as the page content. The header holds history
 * and people icons. Below it, a scrolling stack shows a profile banner, three quick-action
 * buttons, plan detail rows and a three-column copay list. Labels bind to MemberVM properties
 * through the page's BindingContext. Taps go to the class's handler methods.
 */
namespace WelsaVan.Views;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using WelsaVan.Core.CharMaps;
using WelsaVan.Core.ViewModels;

public partial class MemberPage : BaseContentPage
{
    private HeaderViewContent HeaderView;
    private Label RightViewHistoryLabel;
    private Label RightViewLabel;
    private VerticalStackLayout CallDoctorStack;
    private VerticalStackLayout ViewCardStack;
    private VerticalStackLayout CallNurseStack;
    private Grid PCPGrid;
    private Label PCP;
    private Label PlanDetails;

    /// <summary>
    /// These attributes tell nullable analysis that every listed field is assigned once this method
    /// returns.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(HeaderView))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(RightViewHistoryLabel))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(RightViewLabel))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(CallDoctorStack))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(ViewCardStack))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(CallNurseStack))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(PCPGrid))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(PCP))]
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(PlanDetails))]
    private void InitializeComponent()
    {
        Title = "MemberPage";

        var pageGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(51) },
                new RowDefinition { Height = GridLength.Star }
            }
        };

        HeaderView = new HeaderViewContent { StyleId = "HeaderView" };
        Grid.SetRow(HeaderView, 0);

        RightViewHistoryLabel = new Label
        {
            StyleId = "RightViewHistoryLabel",
            Text = MaterialIconsMap.History,
            FontSize = 25,
            HorizontalTextAlignment = TextAlignment.End,
            FontFamily = "MaterialIcons",
            FontAttributes = FontAttributes.Bold
        };
        RightViewHistoryLabel.SetValue(Label.TextColorProperty, FindStaticResource("Orange"));
        var historyTap = new TapGestureRecognizer();
        historyTap.Tapped += SelectHistory_Tapped;
        RightViewHistoryLabel.GestureRecognizers.Add(historyTap);
        HeaderView.RightView.Add(RightViewHistoryLabel);

        RightViewLabel = new Label
        {
            StyleId = "RightViewLabel",
            Text = MaterialIconsMap.People,
            FontSize = 25,
            Padding = new Thickness(5, 0, 0, 0),
            HorizontalTextAlignment = TextAlignment.End,
            FontFamily = "MaterialIcons",
            FontAttributes = FontAttributes.Bold
        };
        RightViewLabel.SetValue(Label.TextColorProperty, FindStaticResource("Orange"));
        var memberTap = new TapGestureRecognizer();
        memberTap.Tapped += SelectMember_Tapped;
        RightViewLabel.GestureRecognizers.Add(memberTap);
        HeaderView.RightView.Add(RightViewLabel);

        pageGrid.Children.Add(HeaderView);

        var contentScrollView = new ScrollView();
        Grid.SetColumn(contentScrollView, 0);
        Grid.SetRow(contentScrollView, 1);

        var contentStack = new VerticalStackLayout();

        // Profile banner
        var profileGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(60) },
                new RowDefinition { Height = new GridLength(100) },
                new RowDefinition { Height = new GridLength(40) },
                new RowDefinition { Height = new GridLength(40) },
                new RowDefinition { Height = new GridLength(60) }
            }
        };
        profileGrid.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("Background"));

        var profileImage = new Image
        {
            Source = ImageSource.FromFile("member_profile_default.jpg"),
            Aspect = Aspect.AspectFill
        };
        Grid.SetRow(profileImage, 0);
        Grid.SetRowSpan(profileImage, 5);
        profileGrid.Children.Add(profileImage);

        var shadeLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Background = new LinearGradientBrush
            {
                EndPoint = new Point(0, 1),
                GradientStops =
                {
                    new GradientStop { Offset = 0f, Color = new Color(0f, 0f, 0f, 0f) },
                    new GradientStop { Offset = 1f, Color = new Color(0f, 0f, 0f, 0.3137255f) }
                }
            }
        };
        Grid.SetRowSpan(shadeLayout, 5);
        profileGrid.Children.Add(shadeLayout);

        var initialLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            FontSize = 36
        };
        initialLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.MemberInitial)));
        initialLabel.SetValue(Label.TextColorProperty, FindStaticResource("PrimaryLightText"));

        var initialBorder = new Border
        {
            WidthRequest = 80,
            HeightRequest = 80,
            Padding = new Thickness(0),
            Stroke = Brush.Transparent,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(40) },
            Content = initialLabel
        };
        Grid.SetRow(initialBorder, 1);
        initialBorder.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("SecondaryDarkText"));
        profileGrid.Children.Add(initialBorder);

        var nameLabel = new Label
        {
            FontSize = 29,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.MemberName)));
        nameLabel.SetValue(Label.TextColorProperty, FindStaticResource("White"));
        Grid.SetRow(nameLabel, 2);
        profileGrid.Children.Add(nameLabel);

        var badgeLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            FontSize = 19
        };
        badgeLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.BadgeLabel)));
        Grid.SetRow(badgeLabel, 3);
        badgeLabel.SetValue(Label.TextColorProperty, FindStaticResource("White"));
        profileGrid.Children.Add(badgeLabel);

        contentStack.Children.Add(profileGrid);

        // Quick actions
        var actionsGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(80) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        actionsGrid.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("Background"));

        CallDoctorStack = new VerticalStackLayout
        {
            StyleId = "CallDoctorStack",
            Spacing = 5,
            Padding = new Thickness(0, 15),
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(CallDoctorStack, 0);
        var callDoctorTap = new TapGestureRecognizer();
        callDoctorTap.Tapped += CallDoctor_Tapped;
        CallDoctorStack.GestureRecognizers.Add(callDoctorTap);
        var callDoctorIcon = new Label
        {
            Text = MaterialIconsMap.Phone,
            FontSize = 24,
            HorizontalOptions = LayoutOptions.Center
        };
        callDoctorIcon.SetValue(VisualElement.StyleProperty, FindStaticResource("MaterialIcons"));
        CallDoctorStack.Children.Add(callDoctorIcon);
        CallDoctorStack.Children.Add(new Label
        {
            Text = "Call Doctor",
            HorizontalOptions = LayoutOptions.Center
        });
        actionsGrid.Children.Add(CallDoctorStack);

        ViewCardStack = new VerticalStackLayout
        {
            StyleId = "ViewCardStack",
            Spacing = 5,
            Padding = new Thickness(0, 15),
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(ViewCardStack, 1);
        var viewCardTap = new TapGestureRecognizer();
        viewCardTap.Tapped += ViewCard_Tapped;
        ViewCardStack.GestureRecognizers.Add(viewCardTap);
        var viewCardIcon = new Label
        {
            Text = MaterialIconsMap.Subtitles,
            FontSize = 24,
            HorizontalOptions = LayoutOptions.Center
        };
        viewCardIcon.SetValue(VisualElement.StyleProperty, FindStaticResource("MaterialIcons"));
        ViewCardStack.Children.Add(viewCardIcon);
        ViewCardStack.Children.Add(new Label
        {
            Text = "View Card",
            HorizontalOptions = LayoutOptions.Center
        });
        actionsGrid.Children.Add(ViewCardStack);

        CallNurseStack = new VerticalStackLayout
        {
            StyleId = "CallNurseStack",
            Spacing = 5,
            Padding = new Thickness(0, 15),
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(CallNurseStack, 2);
        var callNurseTap = new TapGestureRecognizer();
        callNurseTap.Tapped += CallNurse_Tapped;
        CallNurseStack.GestureRecognizers.Add(callNurseTap);
        var callNurseIcon = new Label
        {
            Text = MaterialIconsMap.Phone,
            FontSize = 24,
            HorizontalOptions = LayoutOptions.Center
        };
        callNurseIcon.SetValue(VisualElement.StyleProperty, FindStaticResource("MaterialIcons"));
        CallNurseStack.Children.Add(callNurseIcon);
        CallNurseStack.Children.Add(new Label
        {
            Text = "Advice Nurse",
            HorizontalOptions = LayoutOptions.Center
        });
        actionsGrid.Children.Add(CallNurseStack);

        contentStack.Children.Add(actionsGrid);

        // Member details
        var detailsStack = new VerticalStackLayout
        {
            Padding = new Thickness(10, 0)
        };

        var memberIdGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(50) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(25) }
            }
        };
        memberIdGrid.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("White"));
        var memberIdCaption = new Label { Text = "Member ID" };
        Grid.SetColumn(memberIdCaption, 0);
        memberIdGrid.Children.Add(memberIdCaption);
        var memberIdLabel = new Label { Opacity = 1 };
        memberIdLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.MemberId)));
        memberIdLabel.SetValue(Label.TextColorProperty, FindStaticResource("PrimaryDarkText"));
        Grid.SetColumn(memberIdLabel, 1);
        memberIdGrid.Children.Add(memberIdLabel);
        detailsStack.Children.Add(memberIdGrid);

        PCPGrid = new Grid
        {
            StyleId = "PCPGrid",
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(60) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(25) }
            }
        };
        PCPGrid.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("White"));
        var pcpTap = new TapGestureRecognizer();
        pcpTap.Tapped += PCP_Clicked;
        PCPGrid.GestureRecognizers.Add(pcpTap);
        var pcpCaption = new Label { Text = "Primary Care Provider" };
        Grid.SetColumn(pcpCaption, 0);
        PCPGrid.Children.Add(pcpCaption);
        var doctorNameLabel = new Label { Opacity = 1 };
        doctorNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.DoctorName)));
        doctorNameLabel.SetValue(Label.TextColorProperty, FindStaticResource("PrimaryDarkText"));
        Grid.SetColumn(doctorNameLabel, 1);
        PCPGrid.Children.Add(doctorNameLabel);
        PCP = new Label
        {
            StyleId = "PCP",
            HorizontalTextAlignment = TextAlignment.End,
            Text = IonIconsMap.IosArrowForward
        };
        PCP.SetValue(VisualElement.StyleProperty, FindStaticResource("IonIconsPrimary"));
        Grid.SetColumn(PCP, 2);
        PCPGrid.Children.Add(PCP);
        detailsStack.Children.Add(PCPGrid);

        var planDetailsGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(50) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(25) }
            }
        };
        planDetailsGrid.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("White"));
        var planDetailsTap = new TapGestureRecognizer();
        planDetailsTap.Tapped += PlanDetails_Clicked;
        planDetailsGrid.GestureRecognizers.Add(planDetailsTap);
        var planDetailsCaption = new Label { Text = "Plan Details" };
        Grid.SetColumn(planDetailsCaption, 0);
        Grid.SetRow(planDetailsCaption, 2);
        planDetailsGrid.Children.Add(planDetailsCaption);
        var planPdfLabel = new Label { Text = "View Plan PDF", Opacity = 1 };
        planPdfLabel.SetValue(Label.TextColorProperty, FindStaticResource("PrimaryDarkText"));
        Grid.SetColumn(planPdfLabel, 1);
        planDetailsGrid.Children.Add(planPdfLabel);
        PlanDetails = new Label
        {
            StyleId = "PlanDetails",
            BackgroundColor = Colors.Transparent,
            Text = IonIconsMap.IosArrowForward
        };
        PlanDetails.SetValue(VisualElement.StyleProperty, FindStaticResource("IonIconsPrimary"));
        PlanDetails.HorizontalTextAlignment = TextAlignment.End;
        Grid.SetColumn(PlanDetails, 2);
        planDetailsGrid.Children.Add(PlanDetails);
        detailsStack.Children.Add(planDetailsGrid);

        var highlightsLabel = new Label { Text = "Plan Highlights" };
        highlightsLabel.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("Background"));
        highlightsLabel.Opacity = 0.7;
        highlightsLabel.FontAttributes = FontAttributes.Bold;
        highlightsLabel.HeightRequest = 50;
        detailsStack.Children.Add(highlightsLabel);

        var planGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(50) },
                new RowDefinition { Height = new GridLength(70) },
                new RowDefinition { Height = new GridLength(50) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(25) }
            }
        };
        planGrid.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("White"));

        var eligibilityCaption = new Label { Text = "Plan Eligibility Status" };
        Grid.SetColumn(eligibilityCaption, 0);
        Grid.SetRow(eligibilityCaption, 0);
        planGrid.Children.Add(eligibilityCaption);
        var eligibilityLabel = new Label { FontAttributes = FontAttributes.Bold };
        eligibilityLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.PlanEligibility)));
        eligibilityLabel.SetValue(Label.TextColorProperty, FindStaticResource("Green"));
        eligibilityLabel.Opacity = 1;
        Grid.SetColumnSpan(eligibilityLabel, 2);
        Grid.SetRow(eligibilityLabel, 0);
        Grid.SetColumn(eligibilityLabel, 1);
        planGrid.Children.Add(eligibilityLabel);

        var planNameCaption = new Label { Text = "Plan Name" };
        Grid.SetColumn(planNameCaption, 0);
        Grid.SetRow(planNameCaption, 1);
        planGrid.Children.Add(planNameCaption);
        var planNameLabel = new Label();
        planNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.PlanName)));
        planNameLabel.Opacity = 1;
        Grid.SetColumnSpan(planNameLabel, 2);
        Grid.SetRow(planNameLabel, 1);
        Grid.SetColumn(planNameLabel, 1);
        planGrid.Children.Add(planNameLabel);

        var planTypeCaption = new Label { Text = "Plan Type" };
        Grid.SetColumn(planTypeCaption, 0);
        Grid.SetRow(planTypeCaption, 2);
        planGrid.Children.Add(planTypeCaption);
        var planTypeLabel = new Label();
        planTypeLabel.SetBinding(Label.TextProperty, new Binding(nameof(MemberVM.PlanType)));
        planTypeLabel.Opacity = 1;
        Grid.SetColumnSpan(planTypeLabel, 2);
        Grid.SetRow(planTypeLabel, 2);
        Grid.SetColumn(planTypeLabel, 1);
        planGrid.Children.Add(planTypeLabel);

        detailsStack.Children.Add(planGrid);

        var careVisitCostLabel = new Label { Text = "Care Visit Cost" };
        careVisitCostLabel.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("Background"));
        careVisitCostLabel.FontAttributes = FontAttributes.Bold;
        careVisitCostLabel.Opacity = 0.7;
        careVisitCostLabel.HeightRequest = 50;
        detailsStack.Children.Add(careVisitCostLabel);

        var copaysCollectionView = new CollectionView();
        copaysCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding(nameof(MemberVM.Copays)));
        copaysCollectionView.HeightRequest = 100;
        copaysCollectionView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            Span = 3
        };
        copaysCollectionView.ItemTemplate = CreateCopayItemTemplate();
        detailsStack.Children.Add(copaysCollectionView);

        var deductibleLabel = new Label();
        deductibleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(MemberVM.ShowDeductible)));
        deductibleLabel.VerticalTextAlignment = TextAlignment.Center;
        deductibleLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
        deductibleLabel.Padding = new Thickness(10);
        var asteriskSpan = new Span { Text = "* " };
        asteriskSpan.SetValue(Span.TextColorProperty, FindStaticResource("Red"));
        var deductibleText = new FormattedString();
        deductibleText.Spans.Add(asteriskSpan);
        deductibleText.Spans.Add(new Span { Text = "After Deductible" });
        deductibleLabel.FormattedText = deductibleText;
        detailsStack.Children.Add(deductibleLabel);

        contentStack.Children.Add(detailsStack);
        contentScrollView.Content = contentStack;
        pageGrid.Children.Add(contentScrollView);

        Content = pageGrid;
    }

    private object FindStaticResource(string key)
    {
        // Page-level resources are searched first, so they override application resources that use
        // the same key.
        if (Resources.TryGetValue(key, out var value))
            return value;

        // Returns null when neither dictionary has the key or there is no current application.
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
    }
}
