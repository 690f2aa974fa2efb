/*
 * Completes when a photo is taken with the pose whose id equals poseId; other poses are ignored.
 */
using Social;
using Inspector;

public class TakePictureAchievement : AchievementBase
{
    [Inspect]
    public int poseId;

    public override void Start()
    {
        PhotoboothScreen.onPhotoTaken += OnPhotoTaken;
    }

    void OnPhotoTaken(int id)
    {
        if (id == poseId)
        {
            Progress = 100;
        }
    }
}
