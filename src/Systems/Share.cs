/*
 * Captures the current screen and opens the native share sheet from the VoxelBusters plugin, with
 * the image attached. ShareScreenshoot starts the capture as a coroutine and passes an empty
 * caption.
 */
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.FaceGuess.Presentation;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Sharing;

namespace BRARIVEL.FaceGuess.Systems
{
    public class Share : MonoBehaviour
    {
        public void ShareScreenshoot()
        {
            StartCoroutine(PostScreenShot(string.Empty));
            Debug.Log("Sharing");
        }
        
        private IEnumerator PostScreenShot(string caption)
        {
            // ReadPixels must wait for the end of the frame, after rendering is done. Reading
            // earlier would not capture the finished frame.
            yield return new WaitForEndOfFrame();
            
            int width = Screen.width;
            int height = Screen.height;
            // RGB24 has no alpha channel, and false turns off mipmaps, so the capture is one
            // full-screen opaque image.
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            // Apply copies the pixels read on the CPU side into the texture's GPU copy.
            tex.Apply();
            
            ShareSheet _shareSheet  = new ShareSheet();
            _shareSheet.Text        = caption;
            _shareSheet.AttachImage(tex);
            
            // On platforms that show the sheet as a popover, this anchors it at the last touch
            // point.
            NPBinding.UI.SetPopoverPointAtLastTouchPosition();

            NPBinding.Sharing.ShowView(_shareSheet, OnFinishedSharing);
            Destroy(tex);
        }
        
        private void OnFinishedSharing (eShareResult _result)
        {
            Debug.Log("Finished sharing");
        }
    }
}
