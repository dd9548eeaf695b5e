// Stand-in for the SoundTrack audio helper's ProcessingSound: called every frame while a track plays.
public delegate void ProcessingSound(SoundTrack track);
