/*
 * Three enums for media source, upload kind and audio kind, each numbered from zero.
 */
namespace SymeMex
{
    public enum SourceType { NoSelection, Camera, ImageLibrary, Microphone, Signature }
    public enum UploadType { File, Photo, Video, Audio, Signature, Voice }
    public enum AudioType { Audio, Voice }
}
