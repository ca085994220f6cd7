/*
 * Writes image bytes to a file named from the current time, asks the media scanner to index it,
 * and opens the system share chooser with a FileProvider content URI for that file. In Share, any
 * exception, including a failed cast or provider lookup, goes to Uty.SalvaImpostazioni with
 * "Eccezione" and the time plus exception text instead of reaching the caller. __Share follows a
 * similar path for a fixed PNG file in the documents folder, with another provider authority and
 * no exception handling.
 */
using System;
using Xamarin.Forms;
using Android.Gms.Ads;
using Android.Content;
using Android.Provider;
using Android;
using Android.OS;
using Android.App;
using Application = Android.App.Application;
using Debug = System.Diagnostics.Debug;

using AndroidX.Core.App;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using Java.Lang;
using Android.Content.Res;
using Plugin.CurrentActivity;
using AndroidX.Core.Content;
using System.IO;

namespace Termometro.Droid
{
    public class Share_Droid : IShare
    {
        /// <summary>
        /// The bytes are written as they are under a .jpg name, and the file stays on storage after
        /// sharing.
        /// </summary>
        public async void Share(byte[] imageData)
        {
            try
            {
                // Parts are not zero-padded, so hour 9, minute 5 and second 7 end the prefix with
                // "_9-5-7__"; two calls in the same second build the same name, and the second
                // write replaces the first file.
                string Data =
                    DateTime.Now.Year.ToString() + "-" +
                    DateTime.Now.Month.ToString() + "-" +
                    DateTime.Now.Day.ToString() + "_" +
                    DateTime.Now.Hour.ToString() + "-" +
                    DateTime.Now.Minute.ToString() + "-" +
                    DateTime.Now.Second.ToString() + "__";

                // Create new file   
                Java.IO.File path =
                    Android.OS.Environment.GetExternalStoragePublicDirectory
                    (Android.OS.Environment.DirectoryPictures);

                // Files go under the app's own external files folder for pictures, which the
                // provider used below must map for GetUriForFile to succeed.
                string root = Android.App.Application.Context.
                              GetExternalFilesDir
                              (Android.OS.Environment.DirectoryPictures).AbsolutePath;

                if (!System.IO.File.Exists(root)) { System.IO.Directory.CreateDirectory(root); }

                string fileName = root + "/" + Data + "RoomTemp.jpg";

                Context context = Android.App.Application.Context;
                System.IO.File.WriteAllBytes(fileName, imageData);

                Intent ScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                ScanIntent.SetData(Android.Net.Uri.FromFile(new Java.IO.File(fileName)));

                context.SendBroadcast(ScanIntent);

                Intent intent = new Intent(MediaStore.ActionImageCapture);
                intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(new Java.IO.File(fileName)));
                context.SendBroadcast(intent);

                var intent2 = new Intent(Android.Content.Intent.ActionSend);

                intent2.PutExtra(Android.Content.Intent.ExtraText, "Room Temp");
                intent2.SetType("image/*");
                // The authority is the package name plus ".fileprovider"; if no provider with that
                // authority covers this folder, GetUriForFile throws and the catch below takes
                // over.
                intent2.PutExtra(Android.Content.Intent.ExtraStream,
                    AndroidX.Core.Content.FileProvider.GetUriForFile(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity,
                    Xamarin.Essentials.AppInfo.PackageName + ".fileprovider", new Java.IO.File(fileName)));

                intent2.SetFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask);

                // Forms.Context has to be a MainActivity here, otherwise the cast throws and no
                // chooser appears.
                MainActivity mainActivity = (MainActivity)Forms.Context;
                mainActivity.StartActivity(Intent.CreateChooser(intent2, "Sharing"));
            }
            catch (System.Exception ex)
            {
                Uty.SalvaImpostazioni("Eccezione", DateTime.Now.ToShortTimeString() + " " + ex.ToString());
            }
       
        }

        public async void __Share(byte[] image)
        {
            var intent = new Intent(Android.Content.Intent.ActionSend);
            intent.PutExtra(Android.Content.Intent.ExtraText, "Prova");
            intent.SetType("image/png");
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);

            string docDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            string fileName = System.IO.Path.Combine(docDirectory, "CaptureScreen.png");
            System.IO.File.WriteAllBytes(fileName, image);

            var nativeFile = new Java.IO.File(fileName);

            Console.WriteLine($"{nativeFile.IsAbsolute}");

            intent.PutExtra(Android.Content.Intent.ExtraStream,
               AndroidX.Core.Content.FileProvider.GetUriForFile(Xamarin.Essentials.Platform.AppContext
                , "it.ffz.roomtemp.provider", nativeFile));
            intent.PutExtra(Android.Content.Intent.ExtraTitle, "Share Image");

            var chooserIntent = Intent.CreateChooser(intent, "Share Image");
            var flags = ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask;

            // NewTask is needed because the chooser is started from the application context, not
            // an Activity.
            chooserIntent.SetFlags(flags);

            Xamarin.Essentials.Platform.AppContext.StartActivity(chooserIntent);

        }

    }
}
