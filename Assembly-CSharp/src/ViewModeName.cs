/*
 * 三维视图的观察模式. Every value is distinct: CameraViewController.CameraSwitch and the touch
 * controllers switch on them.
 */
public enum ViewModeName
{
    Empty = 0,
    BirdView = 1,
    NormalView = 2,
    TopView = 3,
    AloneView = 4,
    TripView = 5,
    RealityView = 6,
    ThirdView = 7,
    NetView = 8,
}
