// Stand-in for the SoundTrack audio helper's DestroySound: called when a track ends or is destroyed.
public delegate void DestroySound(SoundTrack track, bool atEndOfSound, float time_offset);
