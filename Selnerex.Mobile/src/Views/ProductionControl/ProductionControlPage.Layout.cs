/*
 * Builds the production-control page in code, binding pickers, editors, file strip and send/attach
 * buttons by property name to the binding context.
 */
using Xamarin.Forms;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;

namespace Selnerex.Mobile.Views.ProductionControl
{
    public partial class ProductionControlPage : ContentPage
    {
        /// <summary>
        /// Renders the bound Files items through FileTemplate, which gets this page as root.
        /// </summary>
        StackLayout FileList;
        Frame AttachmentFrame;
        StackLayout CameraStackLayout;
        StackLayout GalleryStackLayout;

        private void InitializeComponent()
        {
            this.BackgroundColor = (Color)Application.Current.Resources["ColorBackgroundPage"];
            NavigationPage.SetHasNavigationBar(this, false);
            this.Resources.Add("BytesToImageSourceConverter", new BytesToImageSourceConverter());
            StackLayout stlBigLayout = new StackLayout()
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            #region HEADER
            StackLayout stlHeader = new StackLayout()
            {
                BackgroundColor = (Color)Application.Current.Resources["NavigationPrimary"],
                HeightRequest = 60,
                Spacing = 0,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            SvgImageHelper imgBack = new SvgImageHelper()
            {
                Source = "back.svg",
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0),
                HeightRequest = 25,
                WidthRequest = 25,
            };
            var tapBackArrow = new TapGestureRecognizer();
            tapBackArrow.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("GoBackCommand"));
            imgBack.GestureRecognizers.Add(tapBackArrow);

            stlHeader.Children.Add(imgBack);

            Label lblHeader = new Label()
            {
                TextColor = Color.White,
                FontSize = Device.RuntimePlatform == Device.iOS
                    ? Device.GetNamedSize(NamedSize.Header, typeof(Label))
                    : Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            lblHeader.SetBinding(Label.TextProperty, "PageTitle");
            stlHeader.Children.Add(lblHeader);

            stlBigLayout.Children.Add(stlHeader);

            #endregion

            #region BODY

            Grid rwTop = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 200 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
            };

            StackLayout stlGI = new StackLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["GIColor"],
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            Label lblScope = new Label
            {
                Text = AppResources.ProductionControl,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            stlGI.Children.Add(lblScope);

            rwTop.Children.Add(stlGI, 0, 0);

            Grid grdScope = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                }
            };

            CustomPicker cmbEquipmentType = new CustomPicker()
            {
                Title = AppResources.SelectScope,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Picker)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            cmbEquipmentType.SetBinding(CustomPicker.IsVisibleProperty, new Binding("EditIsVisible"));
            cmbEquipmentType.SetBinding(CustomPicker.ItemsSourceProperty, new Binding("ActivityTypes") { Mode = BindingMode.TwoWay });
            cmbEquipmentType.ItemDisplayBinding = new Binding("Name");
            cmbEquipmentType.SetBinding(CustomPicker.SelectedItemProperty, new Binding("ActivityTypeSelected"));

            var imgExpandEquipmentType = new SvgImageHelper()
            {
                Source = "expand.svg",
                Margin = new Thickness(0),
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };

            var equipmentTypeIndicator = new ActivityIndicator()
            {
                HeightRequest = 25,
                WidthRequest = 25,

                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            equipmentTypeIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("LoadingActivityTypes") { Mode = BindingMode.TwoWay });

            var lblActivityType = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };
            lblActivityType.SetBinding(Label.TextProperty, new Binding("ActivityTypeSelected.Name"));
            lblActivityType.SetBinding(Label.IsVisibleProperty, new Binding("OnlyRead"));

            grdScope.Children.Add(new Frame()
            {
                HasShadow = false,
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                Padding = new Thickness(10),
                CornerRadius = 7,
                Content = new Grid()
                {
                    Children =
                    {
                        cmbEquipmentType,
                        imgExpandEquipmentType,
                        equipmentTypeIndicator,
                        lblActivityType
                    }
                }
            }, 0, 0);

            CustomPicker cmbFamily = new CustomPicker()
            {
                Title = AppResources.SelectFamily,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Picker)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            cmbFamily.SetBinding(CustomPicker.IsVisibleProperty, new Binding("EditIsVisible"));
            cmbFamily.SetBinding(CustomPicker.ItemsSourceProperty, new Binding("EquipmentTypes") { Mode = BindingMode.TwoWay });
            cmbFamily.ItemDisplayBinding = new Binding("EquipmentTypeName");
            cmbFamily.SetBinding(CustomPicker.SelectedItemProperty, new Binding("EquipmentTypeSelected"));

            var imgExpandFamily = new SvgImageHelper()
            {
                Source = "expand.svg",
                Margin = new Thickness(0),
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };

            var familyIndicator = new ActivityIndicator()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            familyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("LoadingEquipmentTypes") { Mode = BindingMode.TwoWay });

            var lblFamily = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 0),
            };
            lblFamily.SetBinding(Label.TextProperty, new Binding("EquipmentTypeSelected.EquipmentTypeName"));
            lblFamily.SetBinding(Label.IsVisibleProperty, new Binding("OnlyRead"));

            grdScope.Children.Add(new Frame()
            {
                HasShadow = false,
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                Padding = new Thickness(0),
                CornerRadius = 7,
                Content = new Grid()
                {
                    Children =
                    {
                        cmbFamily,
                        imgExpandFamily,
                        familyIndicator,
                        lblFamily
                    }
                }
            }, 1, 0);

            rwTop.Children.Add(new Frame()
            {
                HasShadow = false,
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0),
                Content = grdScope
            }, 0, 1);

            Grid grdEquipment = new Grid();
            var tapEquipment = new TapGestureRecognizer();
            tapEquipment.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenEquipmentPopup"));
            grdEquipment.GestureRecognizers.Add(tapEquipment);

            var lblEquipment = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };
            lblEquipment.SetBinding(Label.TextProperty, new Binding("EquipmentNameSelected"));
            grdEquipment.Children.Add(lblEquipment);

            grdEquipment.Children.Add(new SvgImageHelper()
            {
                Source = "expand.svg",
                Margin = new Thickness(0),
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            });

            var equipmentIndicator = new ActivityIndicator()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            equipmentIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("LoadingEquipments") { Mode = BindingMode.TwoWay });
            grdEquipment.Children.Add(equipmentIndicator);

            rwTop.Children.Add(new Frame()
            {
                Margin = new Thickness(10),
                Padding = new Thickness(5),
                HasShadow = false,
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = grdEquipment
            }, 0, 2);

            var txtDescription = new CustomEditor()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Placeholder = AppResources.WriteYourObservationsHere,
            };
            txtDescription.SetBinding(CustomEditor.IsEnabledProperty, new Binding("EditIsVisible"));
            txtDescription.SetBinding(CustomEditor.TextProperty, new Binding() { Path = "Description", Mode = BindingMode.TwoWay });

            rwTop.Children.Add(new Frame()
            {
                HasShadow = false,
                Margin = new Thickness(25, 5),
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(5, 8) : new Thickness(0),
                CornerRadius = 5,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = txtDescription
            }, 0, 3);

            Grid grdMaterial = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            CustomPicker cmbMaterial = new CustomPicker()
            {
                Title = "Material",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Picker)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            cmbMaterial.SetBinding(CustomPicker.IsVisibleProperty, new Binding("EditIsVisible"));
            cmbMaterial.SetBinding(CustomPicker.ItemsSourceProperty, new Binding("Materials") { Mode = BindingMode.TwoWay });
            cmbMaterial.ItemDisplayBinding = new Binding("Name");
            cmbMaterial.SetBinding(CustomPicker.SelectedItemProperty, new Binding("MaterialSelected"));

            var materialIndicator = new ActivityIndicator()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            materialIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("LoadingMaterials") { Mode = BindingMode.TwoWay });

            var lblMaterial = new Label()
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };
            lblMaterial.SetBinding(Label.TextProperty, new Binding("MaterialSelected.Name"));
            lblMaterial.SetBinding(Label.IsVisibleProperty, new Binding("OnlyRead"));

            grdMaterial.Children.Add(new Frame()
            {
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                Padding = new Thickness(10),
                HasShadow = false,
                CornerRadius = 7,
                Content = new Grid()
                {
                    Children =
                    {
                        cmbMaterial,
                        new SvgImageHelper()
                        {
                            Source = "expand.svg",
                            Margin = new Thickness(0),
                            HeightRequest = 25,
                            WidthRequest = 25,
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.Center,
                        },
                        materialIndicator,
                        lblMaterial
                    }
                }
            }, 0, 0);

            var txtQuantity = new CustomEntry()
            {
                Placeholder = AppResources.Quantity,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Entry)),
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            txtQuantity.SetBinding(CustomEntry.IsEnabledProperty, new Binding("EditIsVisible"));
            txtQuantity.SetBinding(CustomEntry.TextProperty, new Binding("QuantitySelected"));

            grdMaterial.Children.Add(new Frame()
            {
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                HasShadow = false,
                Padding = new Thickness(0),
                CornerRadius = 7,
                Content = txtQuantity
            }, 1, 0);

            StackLayout stlUnitUnion = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
            };

            CustomPicker cmbUnit = new CustomPicker()
            {
                Title = AppResources.Unit,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Picker)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            cmbUnit.SetBinding(CustomPicker.IsVisibleProperty, new Binding("EditIsVisible"));
            cmbUnit.SetBinding(CustomPicker.ItemsSourceProperty, new Binding("UnitTypes") { Mode = BindingMode.TwoWay });
            cmbUnit.ItemDisplayBinding = new Binding("UnitName");
            cmbUnit.SetBinding(CustomPicker.SelectedItemProperty, new Binding("UnitSelected"));

            var unitIndicator = new ActivityIndicator()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            unitIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("LoadingUnitTypes") { Mode = BindingMode.TwoWay });

            var lblUnit = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };
            lblUnit.SetBinding(Label.TextProperty, new Binding("UnitSelected.UnitName"));
            lblUnit.SetBinding(Label.IsVisibleProperty, new Binding("OnlyRead"));

            stlUnitUnion.Children.Add(new Frame()
            {
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                Padding = new Thickness(10),
                HasShadow = false,
                CornerRadius = 7,
                Content = new Grid()
                {
                    Children =
                    {
                        cmbUnit,
                        new SvgImageHelper()
                        {
                            Source = "expand.svg",
                            Margin = new Thickness(0),
                            HeightRequest = 25,
                            WidthRequest = 25,
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.Center,
                        },
                        unitIndicator,
                        lblUnit
                    }
                }
            });

            CustomPicker cmbUnion = new CustomPicker()
            {
                Title = "Union",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Picker)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            cmbUnion.SetBinding(CustomPicker.IsVisibleProperty, new Binding("EditIsVisible"));
            cmbUnion.SetBinding(CustomPicker.ItemsSourceProperty, new Binding("UnionTypes") { Mode = BindingMode.TwoWay });
            cmbUnion.ItemDisplayBinding = new Binding("Name");
            cmbUnion.SetBinding(CustomPicker.SelectedItemProperty, new Binding("UnionSelected"));

            var unionIndicator = new ActivityIndicator()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            unionIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("LoadingUnionTypes") { Mode = BindingMode.TwoWay });

            var lblUnion = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };
            lblUnion.SetBinding(Label.TextProperty, new Binding("UnionSelected.Name"));
            lblUnion.SetBinding(Label.IsVisibleProperty, new Binding("OnlyRead"));

            Frame frmUnion = new Frame()
            {
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                Padding = new Thickness(10),
                HasShadow = false,
                CornerRadius = 7,
                Content = new Grid()
                {
                    Children =
                    {
                        cmbUnion,
                        new SvgImageHelper()
                        {
                            Source = "expand.svg",
                            Margin = new Thickness(0),
                            HeightRequest = 25,
                            WidthRequest = 25,
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.Center,
                        },
                        unionIndicator,
                        lblUnion
                    }
                }
            };
            frmUnion.SetBinding(Frame.IsVisibleProperty, new Binding("UnionIsVisible"));
            stlUnitUnion.Children.Add(frmUnion);

            grdMaterial.Children.Add(stlUnitUnion, 2, 0);

            rwTop.Children.Add(new Frame()
            {
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0),
                VerticalOptions = LayoutOptions.Start,
                HasShadow = false,
                Content = grdMaterial
            }, 0, 4);

            var filesIndicator = new ActivityIndicator()
            {
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            filesIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("LoadingFiles") { Mode = BindingMode.TwoWay });
            rwTop.Children.Add(filesIndicator, 0, 5);

            #endregion

            #region FILE LIST
            FileList = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                IsClippedToBounds = true,
            };
            FileList.SetBinding(BindableLayout.ItemsSourceProperty, "Files");
            BindableLayout.SetItemTemplate(FileList, new DataTemplate(new FileTemplate() { root = this }.LoadDataTemplate));

            Grid rwBody = new Grid()
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            rwBody.Children.Add(new StackLayout()
            {
                Children =
                {
                    new ScrollView()
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        Content = FileList
                    }
                }
            });
            rwTop.Children.Add(rwBody, 0, 5);
            #endregion

            #region FOOTER

            #region FOOTER MENU 

            Grid grdAttachments = new Grid()
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 0),
            };

            grdAttachments.SetBinding(Grid.IsVisibleProperty, new Binding("EditIsVisible"));

            Frame frmAttach = new Frame()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 30,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(5) : new Thickness(2),
                HasShadow = false,
                Margin = new Thickness(0),
                BackgroundColor = Color.White,
                Content = new SvgImageHelper()
                {
                    Source = "attach.svg",
                    HeightRequest = 55,
                }
            };
            grdAttachments.Children.Add(frmAttach);

            var tapShowAttachBtns = new TapGestureRecognizer();
            tapShowAttachBtns.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Path = "AttachmentTappedCommand" });
            tapShowAttachBtns.Tapped += ShowFrame_OnTapped;
            frmAttach.GestureRecognizers.Add(tapShowAttachBtns);

            AttachmentFrame = new Frame()
            {
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(5) : new Thickness(2),
                HasShadow = false,
                BorderColor = (Color)App.Current.Resources["ColorBorderFrame"],
                Margin = new Thickness(0),
                BackgroundColor = Color.White,
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            AttachmentFrame.SetBinding(Frame.IsVisibleProperty, "ShowAttachmentButtons");

            StackLayout stlAttachButtons = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            CameraStackLayout = new StackLayout()
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            var tapCamera = new TapGestureRecognizer();
            tapCamera.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Path = "CameraTappedCommand" });
            CameraStackLayout.GestureRecognizers.Add(tapCamera);
            CameraStackLayout.Children.Add(new SvgImageHelper()
            {
                Source = "camara.svg",
                HeightRequest = 55,
                VerticalOptions = LayoutOptions.Center,
            });
            stlAttachButtons.Children.Add(CameraStackLayout);

            GalleryStackLayout = new StackLayout()
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            var tapGallery = new TapGestureRecognizer();
            tapGallery.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Path = "GalleryTappedCommand" });
            GalleryStackLayout.GestureRecognizers.Add(tapGallery);

            GalleryStackLayout.Children.Add(new SvgImageHelper()
            {
                Source = "galleria.svg",
                HeightRequest = 55,
                VerticalOptions = LayoutOptions.Center,
            });
            stlAttachButtons.Children.Add(GalleryStackLayout);

            Frame frmAttachHiden = new Frame()
            {
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 10,
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
            };
            var tapHideAttachBtns = new TapGestureRecognizer();
            tapHideAttachBtns.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Path = "AttachmentTappedCommand" });
            tapHideAttachBtns.Tapped += HidenFrame_OnTapped;

            frmAttachHiden.GestureRecognizers.Add(tapHideAttachBtns);
            frmAttachHiden.Content = new SvgImageHelper()
            {
                Source = "attach.svg",
                HeightRequest = 55
            };
            stlAttachButtons.Children.Add(frmAttachHiden);

            AttachmentFrame.Content = stlAttachButtons;
            grdAttachments.Children.Add(AttachmentFrame);
            #endregion

            Grid grdSendComment = new Grid()
            {
                VerticalOptions = LayoutOptions.End
            };
            grdSendComment.SetBinding(Grid.IsVisibleProperty, "EditIsVisible");

            Button btnSend = new Button()
            {
                CornerRadius = 10,
                Margin = new Thickness(10, 10, 10, 10),
                Text = AppResources.Send,
                TextColor = Color.White,
                BackgroundColor = (Color)Application.Current.Resources["ButtonColorGreen"],
            };
            btnSend.SetBinding(Button.CommandProperty, new Binding() { Path = "SendCommand" });
            grdSendComment.Children.Add(btnSend);

            ActivityIndicator activityIndicator = new ActivityIndicator()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 0, 10, 10),
                Color = Color.White,
                HeightRequest = 30
            };
            activityIndicator.SetBinding(ActivityIndicator.IsVisibleProperty, new Binding() { Path = "SendingControl" });
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding() { Path = "SendingControl", Mode = BindingMode.TwoWay });
            grdSendComment.Children.Add(activityIndicator);
            #endregion

            stlBigLayout.Children.Add(new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children = { rwTop, grdAttachments, grdSendComment },
                }
            });

            this.Content = stlBigLayout;
        }
    }
}
