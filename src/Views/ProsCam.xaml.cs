/*
 * Takes a photo with the media plugin and opens ProsMnt with the Auth this page was given and the
 * saved photo's path. Initialize has to finish before camera support is checked. Without a camera,
 * the user gets an alert and stays on this page.
 */
using System;
using ELROLIN.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProsCam : ContentPage
    {
        Auth iVisitador = new Auth();

        public ProsCam(Auth Visitador)
        {
            InitializeComponent();
            iVisitador = Visitador;
        }

        private async void BtnFoto_Clicked(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                return;
            }
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.Small,
                CompressionQuality = 20,
                SaveToAlbum = false
            });
            // The plugin gives null when the camera is left without taking a photo, so nothing is
            // pushed.
            if (file == null)
                return;
            await Navigation.PushAsync(new ProsMnt(iVisitador, file.Path));
        }
    }
}
