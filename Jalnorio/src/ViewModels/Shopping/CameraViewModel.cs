/*
 * Manages the photos taken for one shopping list. Each photo is a file in the app data folder
 * under _photos/<list id>. LoadPhotos mirrors that folder into Photos, and UploadPhotos sends
 * those file paths to the server with the list id. A CollectionChanged handler keeps PhotosVisible
 * in step with every change to Photos.
 */
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Jalnorio.ViewModels;
using System.IO;
using System.Collections.Generic;
using DataLib.Models;
using System;
using System.Collections.Specialized;
using DataLib.Services;
using Xamarin.Essentials;
using DataLib.Responses;
using FormsToolkit;

namespace Jalnorio.ViewModels.Shopping
{
    public class CameraViewModel : ViewModelBase
    {
        readonly SList slist;
        bool photosVisible;

        /// <summary>
        /// Computed on each read. It is not announced when Photos changes.
        /// </summary>
        public bool CanContinue => Photos.Count > 0;
        public bool PhotosVisible {
            get => photosVisible;
            set
            {
                photosVisible = value;
                OnPropertyChanged(nameof(PhotosVisible));
            }
        }

        public ObservableCollection<string> Photos { get; set; }

        public CameraViewModel(SList slist)
        {
            Photos = new ObservableCollection<string>();
            Photos.CollectionChanged += (object o, NotifyCollectionChangedEventArgs e) => {
                PhotosVisible = Photos.Count > 0;
            };
            this.slist = slist;
        }

        public int GetId() {
            return slist.Id;
        }

        public void LoadPhotos()
        {
            Photos.Clear();
            string rootDir = FileSystem.AppDataDirectory;
            // For list id 42 the path is <AppData>/_photos/42. CreateDirectory does nothing when
            // the folder already exists, so the listing below also works on a first visit with no
            // photos yet.
            string requestDir = Path.Combine(rootDir, "_photos", slist.Id.ToString());
            Directory.CreateDirectory(requestDir);

            foreach (string file in Directory.GetFiles(requestDir))
            {
                Photos.Add(file);
            }
            PhotosVisible = Photos.Count > 0;
        }

        public async Task<bool> UploadPhotos()
        {
            string[] photos = new string[Photos.Count];
            // The paths are copied into an array in collection order before the await.
            Photos.CopyTo(photos, 0);

            FileUploadResponse response = await API.UploadPhotos(slist.Id, photos);

            // A null response counts as a failure, the same as UploadSuccess being false.
            if(response == null) { return false; }
            return response.UploadSuccess;
        }

    }
}
