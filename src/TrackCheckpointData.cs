/*
 * Holds a fixed table of per-track layout data, built once when the class is first used, that maps
 * each TrackType to a TrackInfo. Each TrackInfo receives, in order: an array of CheckpointInfo
 * entries (a number, a world position as a Unity Vector3, a CardShape and a TerrainType), five
 * integers, an array of TerrainType values, and two Vector3/float pairs. Code reads this table
 * through the static dictionary. Nothing in the file changes it after it is built.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only acts as a holder for the static table below. Every use goes through
/// TrackCheckpointData.TRACK_CHECKPOINT_DATA, so no instance is needed.
/// </summary>
public class TrackCheckpointData
{
    public static readonly Dictionary<TrackType, TrackInfo> TRACK_CHECKPOINT_DATA = new Dictionary<TrackType, TrackInfo>()
    {
        { TrackType.Spain, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(1510.152f, -4.896566f, 738.5051f), CardShape.UShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(2, new Vector3(1526.018f, -11.85501f, 977.8839f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(3, new Vector3(1367.347f, -12.36768f, 1062.447f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(4, new Vector3(1121.261f, -13.83573f, 1177.634f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(5, new Vector3(986.0114f, -15.58996f, 923.5573f), CardShape.WideCurve, TerrainType.Tarmac),
                new CheckpointInfo(6, new Vector3(847.7152f, 1.787079f, 604.5301f), CardShape.UShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(7, new Vector3(1020.047f, 8.297337f, 506.9064f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(8, new Vector3(928.3747f, 5.842529f, 323.8498f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(9, new Vector3(964.9227f, 3.891094f, 147.5593f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(10, new Vector3(987.4377f, 2.06344f, -193.6364f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(11, new Vector3(992.4625f, 8.898632f, -519.9732f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(12, new Vector3(913.455f, 20.40043f, -657.9652f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(13, new Vector3(956.3813f, 20.50426f, -843.2248f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(14, new Vector3(797.4225f, 20.51221f, -857.3395f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(15, new Vector3(598.8105f, 13.11694f, -899.3154f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(16, new Vector3(498.9031f, 7.876373f, -781.5699f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(17, new Vector3(383.7604f, 7.85911f, -826.6395f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(18, new Vector3(197.5075f, 5.628296f, -974.4751f), CardShape.UShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(19, new Vector3(88.23862f, -10.28982f, -829.6926f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(20, new Vector3(0.04012119f, -12.02178f, -586.7983f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(21, new Vector3(-110.0551f, -14.1712f, -548.2504f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(22, new Vector3(-455.1228f, -19.25498f, -519.0083f), CardShape.SShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(23, new Vector3(-802.8401f, -12.10264f, -523.8143f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(24, new Vector3(-922.5764f, -13.52145f, -359.9271f), CardShape.WideCurve, TerrainType.Tarmac),
                new CheckpointInfo(25, new Vector3(-1008.277f, -11.46957f, -406.6487f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(26, new Vector3(-944.7662f, -12.07058f, -660.4658f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(27, new Vector3(-915.7291f, -11.6361f, -888.6942f), CardShape.WideCurve, TerrainType.Tarmac)
            },
            4, 6, 7, 7, 3,
            new TerrainType[] {TerrainType.Tarmac, TerrainType.Dirt},
            new Vector3(1549.095f, -4.339356f, 774.3583f), 48.49327f, new Vector3(-1091.107f, 1.14797f, -1066.291f), 92.37959f
        ) },
        { TrackType.GreatBrittain, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(-279.2469f, -1.252925f, -995.6469f), CardShape.NarrowCurve, TerrainType.Ice),
                new CheckpointInfo(2, new Vector3(-77.69392f, 0.77889f, -1096.326f), CardShape.UShapedCurve, TerrainType.Mud),
                new CheckpointInfo(3, new Vector3(51.98624f, 2.241583f, -955.8421f), CardShape.SShapedCurve, TerrainType.Ice),
                new CheckpointInfo(4, new Vector3(336.5822f, 1.441664f, -852.0237f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(5, new Vector3(582.4217f, -0.6184893f, -1031.209f), CardShape.NarrowCurve, TerrainType.Gravel),
                new CheckpointInfo(6, new Vector3(597.8543f, -0.7231576f, -954.316f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(7, new Vector3(573.0387f, -3.469667f, -593.7498f), CardShape.SShapedCurve, TerrainType.Ice),
                new CheckpointInfo(8, new Vector3(572.5838f, 1.078785f, -126.3745f), CardShape.WideCurve, TerrainType.Ice),
                new CheckpointInfo(9, new Vector3(524.7325f, 3.279106f, 32.42612f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(10, new Vector3(310.109f, 3.279074f, 240.9297f), CardShape.SShapedCurve, TerrainType.Mud),
                new CheckpointInfo(11, new Vector3(144.7162f, 0.5355697f, 523.2557f), CardShape.UShapedCurve, TerrainType.Mud),
                new CheckpointInfo(12, new Vector3(243.0122f, -1.523704f, 509.5257f), CardShape.WideCurve, TerrainType.Ice),
                new CheckpointInfo(13, new Vector3(531.9188f, 1.54383f, 634.1198f), CardShape.SShapedCurve, TerrainType.Ice),
                new CheckpointInfo(14, new Vector3(761.891f, 1.664814f, 742.2164f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(15, new Vector3(839.3658f, 1.54214f, 646.5431f), CardShape.UShapedCurve, TerrainType.Ice),
                new CheckpointInfo(16, new Vector3(870.7192f, 1.54214f, 653.1252f), CardShape.SpecialStraight, TerrainType.Mud),
                new CheckpointInfo(17, new Vector3(891.6408f, 1.542092f, 954.0605f), CardShape.SShapedCurve, TerrainType.Ice),
                new CheckpointInfo(18, new Vector3(930.7238f, -0.3991649f, 1150.283f), CardShape.NarrowCurve, TerrainType.Ice),
                new CheckpointInfo(19, new Vector3(849.6276f, -7.476196f, 1063.25f), CardShape.WideCurve, TerrainType.Ice),
                new CheckpointInfo(20, new Vector3(699.5925f, -7.222344f, 1038.35f), CardShape.SpecialStraight, TerrainType.Mud),
                new CheckpointInfo(21, new Vector3(303.5312f, -5.136943f, 860.3276f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(22, new Vector3(230.912f, -7.170002f, 766.4026f), CardShape.SpecialStraight, TerrainType.Mud),
                new CheckpointInfo(23, new Vector3(-6.249073f, -1.120354f, 572.4672f), CardShape.UShapedCurve, TerrainType.Mud),
                new CheckpointInfo(24, new Vector3(-41.86435f, 3.460368f, 616.6583f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(25, new Vector3(-167.7258f, 8.719208f, 667.3811f), CardShape.SShapedCurve, TerrainType.Mud),
                new CheckpointInfo(26, new Vector3(-413.2742f, 10.27138f, 701.9471f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(27, new Vector3(-418.9587f, 5.438537f, 484.0893f), CardShape.NarrowCurve, TerrainType.Gravel),
                new CheckpointInfo(28, new Vector3(-537.3256f, 5.383159f, 379.9654f), CardShape.SpecialStraight, TerrainType.Mud)
            },
            6, 6, 5, 7, 4,
            new TerrainType[] {TerrainType.Ice, TerrainType.Mud, TerrainType.Gravel},
            new Vector3(-369.7424f, -1.864724f, -1096.235f),45.66064f, new Vector3(-678.1473f, 3.222738f, 310.908f), 64.83371f
        ) },
        { TrackType.Germany, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(777.3717f, -3.307986f, 29.89318f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(2, new Vector3(787.402f, -3.18214f, -109.6031f), CardShape.SShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(3, new Vector3(659.5824f, -1.670597f, -407.9981f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(4, new Vector3(652.1449f, 4.378894f, -187.7716f), CardShape.UShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(5, new Vector3(500.4695f, -2.92114f, -379.2481f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(6, new Vector3(488.9216f, -8.474607f, -209.5452f), CardShape.UShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(7, new Vector3(402.6158f, -4.973658f, -360.221f), CardShape.WideCurve, TerrainType.Tarmac),
                new CheckpointInfo(8, new Vector3(272.7061f, 3.291591f, -175.3297f), CardShape.SShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(9, new Vector3(521.282f, -3.309467f, 48.54459f), CardShape.UShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(10, new Vector3(452.7423f, -6.808998f, 85.48556f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(11, new Vector3(162.7348f, -19.23814f, 75.7616f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(12, new Vector3(-114.0499f, 0.8691425f, 45.81864f), CardShape.UShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(13, new Vector3(-59.20586f, 5.693213f, -20.19987f), CardShape.WideCurve, TerrainType.Tarmac),
                new CheckpointInfo(14, new Vector3(41.55544f, 6.959408f, -243.13f), CardShape.WideCurve, TerrainType.Tarmac),
                new CheckpointInfo(15, new Vector3(-247.6822f, -3.170999f, -198.069f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(16, new Vector3(-311.3431f, -2.456476f, -52.51358f), CardShape.UShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(17, new Vector3(-383.8008f, 4.397189f, -208.4148f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(18, new Vector3(-518.249f, 4.089627f, -194.877f), CardShape.SShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(19, new Vector3(-543.5283f, -1.111876f, -41.77192f), CardShape.WideCurve, TerrainType.Asphalt),
                new CheckpointInfo(20, new Vector3(-609.1536f, -3.310442f, 154.7001f), CardShape.UShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(21, new Vector3(-615.4716f, -3.361096f, -0.8816285f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(22, new Vector3(-717.1522f, -3.367966f, 29.87055f), CardShape.SShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(23, new Vector3(-742.3646f, 1.005514f, 168.6288f), CardShape.SpecialStraight, TerrainType.Asphalt)
            },
            3, 4, 6, 4, 6,
            new TerrainType[] {TerrainType.Asphalt, TerrainType.Tarmac},
            new Vector3(900.1954f, 0.5197076f, 33.32988f), 98.90295f, new Vector3(-779.0746f, 16.24281f, 419.8788f), 171.7246f
        ) },
        { TrackType.Portugal, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(13.94478f, 2.46242f, -341.9381f), CardShape.UShapedCurve, TerrainType.Mud),
                new CheckpointInfo(2, new Vector3(149.3541f, -17.66038f, -317.1623f), CardShape.SShapedCurve, TerrainType.Mud),
                new CheckpointInfo(3, new Vector3(258.486f, -19.63494f, -216.8412f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(4, new Vector3(530.1445f, -20.40993f, -193.0797f), CardShape.NarrowCurve, TerrainType.Loam),
                new CheckpointInfo(5, new Vector3(568.0677f, -24.79141f, -8.971242f), CardShape.SShapedCurve, TerrainType.Loam),
                new CheckpointInfo(6, new Vector3(592.6208f, -20.19085f, 218.7937f), CardShape.NarrowCurve, TerrainType.Loam),
                new CheckpointInfo(7, new Vector3(401.0614f, -26.10369f, 331.9657f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(8, new Vector3(297.7993f, -17.80532f, 577.0861f), CardShape.SShapedCurve, TerrainType.Mud),
                new CheckpointInfo(9, new Vector3(184.9115f, -20.28075f, 779.3682f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(10, new Vector3(-46.83712f, -15.36636f, 881.4378f), CardShape.NarrowCurve, TerrainType.Loam),
                new CheckpointInfo(11, new Vector3(-148.1386f, -13.2681f, 768.866f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(12, new Vector3(-405.0947f, -9.595324f, 628.754f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(13, new Vector3(-436.7842f, -9.774973f, 424.5794f), CardShape.SShapedCurve, TerrainType.Mud),
                new CheckpointInfo(14, new Vector3(-434.8963f, -11.24462f, 210.5787f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(15, new Vector3(-369.4055f, -2.853806f, 55.64594f), CardShape.NarrowCurve, TerrainType.Loam),
                new CheckpointInfo(16, new Vector3(-440.0222f, -0.3505552f, -77.35065f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(17, new Vector3(-265.425f, 12.97388f, -308.1821f), CardShape.UShapedCurve, TerrainType.Mud)
            },
            2, 4, 6, 3, 2,
            new TerrainType[] {TerrainType.Mud, TerrainType.Loam},
            new Vector3(149.3077f, 6.220025f, -397.1662f), 111.4916f, new Vector3(-427.0295f, 22.52333f, -369.4839f), 70.00244f
        ) },
        { TrackType.Monaco, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(-264.4933f, 1.028677f, 354.0976f), CardShape.WideCurve, TerrainType.Ice),
                new CheckpointInfo(2, new Vector3(-659.3768f, -1.517231f, 368.114f), CardShape.UShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(3, new Vector3(-379.0958f, -28.68232f, 227.2405f), CardShape.NarrowCurve, TerrainType.Ice),
                new CheckpointInfo(4, new Vector3(-711.1049f, -51.92827f, 196.1444f), CardShape.UShapedCurve, TerrainType.Ice),
                new CheckpointInfo(5, new Vector3(-729.5034f, -65.1323f, 37.95655f), CardShape.NarrowCurve, TerrainType.Ice),
                new CheckpointInfo(6, new Vector3(-519.297f, -76.25089f, 2.437126f), CardShape.UShapedCurve, TerrainType.Ice),
                new CheckpointInfo(7, new Vector3(-668.2589f, -90.00469f, -134.9649f), CardShape.NarrowCurve, TerrainType.Ice),
                new CheckpointInfo(8, new Vector3(-978.3859f, -101.9487f, -74.21405f), CardShape.NarrowCurve, TerrainType.Ice),
                new CheckpointInfo(9, new Vector3(-970.9244f, -108.9932f, 116.7797f), CardShape.WideCurve, TerrainType.Asphalt),
                new CheckpointInfo(10, new Vector3(-1082.037f, -107.092f, 451.936f), CardShape.UShapedCurve, TerrainType.Asphalt)
            },
            0, 0, 4, 2, 4,
            new TerrainType[] {TerrainType.Ice, TerrainType.Asphalt},
            new Vector3(18.26904f, 17.55447f, 56.7032f), 280.8214f, new Vector3(-1085.803f, -96.05884f, 350.4621f), 345.2532f
        ) },
        { TrackType.Sweden, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(-231.5474f, -23.00308f, -82.73959f), CardShape.WideCurve, TerrainType.Ice),
                new CheckpointInfo(2, new Vector3(7.683375f, -11.27636f, -13.11007f), CardShape.NarrowCurve, TerrainType.Ice),
                new CheckpointInfo(3, new Vector3(24.97477f, -14.99671f, 159.0331f), CardShape.SShapedCurve, TerrainType.Ice),
                new CheckpointInfo(4, new Vector3(69.18549f, -17.54308f, 337.128f), CardShape.SpecialStraight, TerrainType.Ice),
                new CheckpointInfo(5, new Vector3(277.2668f, -0.1086625f, 416.661f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(6, new Vector3(395.7626f, 7.948081f, 575.6772f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(7, new Vector3(457.2359f, 21.13783f, 801.3243f), CardShape.UShapedCurve, TerrainType.Ice),
                new CheckpointInfo(8, new Vector3(503.9073f, 30.58222f, 671.8921f), CardShape.WideCurve, TerrainType.Ice),
                new CheckpointInfo(9, new Vector3(652.9514f, 24.68563f, 464.446f), CardShape.SShapedCurve, TerrainType.Ice),
                new CheckpointInfo(10, new Vector3(910.2985f, 32.56145f, 286.3773f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(11, new Vector3(1231.165f, 39.71844f, 343.351f), CardShape.UShapedCurve, TerrainType.Ice),
                new CheckpointInfo(12, new Vector3(1240.764f, 42.33138f, 284.9362f), CardShape.SpecialStraight, TerrainType.Ice),
                new CheckpointInfo(13, new Vector3(1086.825f, 38.82637f, 29.70627f), CardShape.WideCurve, TerrainType.Ice),
                new CheckpointInfo(14, new Vector3(1066.497f, 36.2636f, -181.4181f), CardShape.SShapedCurve, TerrainType.Ice)
            },
            3, 3, 1, 5, 2,
            new TerrainType[] {TerrainType.Ice, TerrainType.Gravel},
            new Vector3(-365.7526f, -23.53112f, -170.0319f), 63.20108f, new Vector3(918.1057f, 34.4891f, -254.8681f), 72.2677f
        ) },
        { TrackType.Mexico, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(431.4165f, -20.49061f, 643.4692f), CardShape.NarrowCurve, TerrainType.Sand),
                new CheckpointInfo(2, new Vector3(625.2612f, 1.858139f, 486.1137f), CardShape.SShapedCurve, TerrainType.Sand),
                new CheckpointInfo(3, new Vector3(795.6064f, 7.615469f, 459.4996f), CardShape.WideCurve, TerrainType.Sand),
                new CheckpointInfo(4, new Vector3(684.4084f, 2.027773f, 338.0522f), CardShape.SpecialStraight, TerrainType.Sand),
                new CheckpointInfo(5, new Vector3(348.4544f, -0.48751f, 416.3093f), CardShape.NarrowCurve, TerrainType.Sand),
                new CheckpointInfo(6, new Vector3(227.9559f, -0.5960044f, 202.7901f), CardShape.UShapedCurve, TerrainType.Sand),
                new CheckpointInfo(7, new Vector3(404.2526f, 9.26092f, 108.463f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(8, new Vector3(316.3793f, 7.933761f, -64.29791f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(9, new Vector3(349.2607f, -2.639731f, -285.5708f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(10, new Vector3(228.3665f, -3.486334f, -372.2649f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(11, new Vector3(31.15388f, -3.018349f, -293.9244f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(12, new Vector3(-71.15818f, -0.8393825f, -415.0624f), CardShape.WideCurve, TerrainType.Sand),
                new CheckpointInfo(13, new Vector3(-239.6919f, -5.128239f, -435.1297f), CardShape.WideCurve, TerrainType.Sand),
                new CheckpointInfo(14, new Vector3(-446.7927f, 10.68808f, -511.4426f), CardShape.NarrowCurve, TerrainType.Sand)
            },
            1, 3, 5, 4, 1,
            new TerrainType[] {TerrainType.Sand, TerrainType.Dirt},
            new Vector3(678.8444f, -5.298939f, 681.4426f), 82.07533f, new Vector3(-775.2042f, 27.13429f, -382.4083f), 120.7421f
        ) },
        { TrackType.Argentina, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(-524.1653f, 27.92888f, 112.3532f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(2, new Vector3(-489.5603f, 27.1052f, -94.6553f), CardShape.SShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(3, new Vector3(-299.4965f, 27.32236f, -184.6138f), CardShape.UShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(4, new Vector3(-206.8195f, 28.02117f, -327.2072f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(5, new Vector3(79.1082f, 24.76475f, -570.6757f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(6, new Vector3(404.6578f, 19.38383f, -526.7703f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(7, new Vector3(536.8811f, 26.0303f, -269.6452f), CardShape.SpecialStraight, TerrainType.Mud),
                new CheckpointInfo(8, new Vector3(777.5601f, 17.60148f, -164.4626f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(9, new Vector3(844.0642f, 20.18504f, 28.50251f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(10, new Vector3(541.7432f, 15.74338f, 111.8996f), CardShape.UShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(11, new Vector3(609.8464f, 19.37939f, 139.4766f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(12, new Vector3(788.1985f, 21.99522f, 292.406f), CardShape.NarrowCurve, TerrainType.Gravel),
                new CheckpointInfo(13, new Vector3(660.9255f, 8.696058f, 232.3309f), CardShape.NarrowCurve, TerrainType.Gravel),
                new CheckpointInfo(14, new Vector3(463.6436f, 3.238008f, 261.3285f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(15, new Vector3(506.1184f, -3.352892f, 483.3867f), CardShape.UShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(16, new Vector3(369.0249f, -15.38607f, 411.137f), CardShape.SShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(17, new Vector3(184.0225f, -21.07765f, 510.4699f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(18, new Vector3(-12.66646f, -24.27089f, 587.5722f), CardShape.NarrowCurve, TerrainType.Gravel),
                new CheckpointInfo(19, new Vector3(28.50885f, -24.18728f, 351.8363f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(20, new Vector3(0.9392089f, -24.23329f, 201.1571f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(21, new Vector3(-192.9338f, -24.27582f, 177.0132f), CardShape.SpecialStraight, TerrainType.Mud)
            },
            4, 2, 6, 6, 3,
            new TerrainType[] {TerrainType.Gravel, TerrainType.Mud},
            new Vector3(-630.6598f, 22.7534f, 141.1096f), 99.7123f, new Vector3(-513.3312f, -10.6091f, 402.9237f), 137.1806f
        ) },
        { TrackType.Greece, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(-830.5618f, 11.52837f, 629.6028f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(2, new Vector3(-865.1807f, 1.681097f, 337.9613f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(3, new Vector3(-679.2894f, 15.50318f, 186.8165f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(4, new Vector3(-594.7324f, 16.48931f, 4.247038f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(5, new Vector3(-667.7659f, 10.01964f, -413.5985f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(6, new Vector3(-486.7856f, 12.86331f, -497.5991f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(7, new Vector3(-51.87411f, 34.82793f, -796.546f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(8, new Vector3(14.46351f, 30.09394f, -650.458f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(9, new Vector3(220.2552f, 25.24567f, -668.6078f), CardShape.UShapedCurve, TerrainType.Loam),
                new CheckpointInfo(10, new Vector3(260.179f, 38.44909f, -544.8221f), CardShape.NarrowCurve, TerrainType.Loam),
                new CheckpointInfo(11, new Vector3(350.1231f, 42.72739f, -572.3821f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(12, new Vector3(501.5305f, 46.70055f, -788.1748f), CardShape.UShapedCurve, TerrainType.Loam),
                new CheckpointInfo(13, new Vector3(516.863f, 46.67681f, -751.087f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(14, new Vector3(579.441f, 55.49429f, -597.1534f), CardShape.SShapedCurve, TerrainType.Loam),
                new CheckpointInfo(15, new Vector3(699.741f, 59.40857f, -472.8257f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(16, new Vector3(849.2833f, 59.28505f, -587.058f), CardShape.NarrowCurve, TerrainType.Loam),
                new CheckpointInfo(17, new Vector3(857.0636f, 43.75826f, -432.2615f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(18, new Vector3(1005.618f, 28.03435f, -305.3714f), CardShape.SShapedCurve, TerrainType.Loam),
                new CheckpointInfo(19, new Vector3(1306.842f, 21.91331f, -345.7192f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(20, new Vector3(1245.033f, 15.43102f, -122.2286f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(21, new Vector3(1170.81f, 32.87691f, 71.64114f), CardShape.UShapedCurve, TerrainType.Loam),
                new CheckpointInfo(22, new Vector3(976.5394f, 59.68643f, 21.88032f), CardShape.NarrowCurve, TerrainType.Loam)
            },
            4, 2, 6, 7, 3,
            new TerrainType[] {TerrainType.Dirt, TerrainType.Loam},
            new Vector3(-931.7624f, 7.562685f, 676.2781f), 105.6422f, new Vector3(1102.054f, 72.0078f, 146.5742f), 66.30551f
        ) },
        { TrackType.Italy, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(-435.3053f, 27.56303f, -559.7491f), CardShape.UShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(2, new Vector3(-421.5936f, 28.11226f, -594.6542f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(3, new Vector3(-155.8425f, 23.36993f, -584.2825f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(4, new Vector3(96.24256f, 22.84282f, -608.1508f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(5, new Vector3(174.8745f, 23.02581f, -581.7891f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(6, new Vector3(315.538f, 27.88854f, -411.5963f), CardShape.UShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(7, new Vector3(85.4789f, 6.51435f, -496.5693f), CardShape.UShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(8, new Vector3(93.18139f, -4.775367f, -318.6307f), CardShape.UShapedCurve, TerrainType.Sand),
                new CheckpointInfo(9, new Vector3(55.73498f, -11.53389f, -304.3529f), CardShape.SpecialStraight, TerrainType.Sand),
                new CheckpointInfo(10, new Vector3(-98.46422f, -17.22021f, -394.3701f), CardShape.NarrowCurve, TerrainType.Sand),
                new CheckpointInfo(11, new Vector3(-129.2081f, -23.08108f, -252.1391f), CardShape.UShapedCurve, TerrainType.Sand),
                new CheckpointInfo(12, new Vector3(-154.586f, -25.03619f, -203.4474f), CardShape.WideCurve, TerrainType.Sand),
                new CheckpointInfo(13, new Vector3(-241.2366f, -24.04396f, -38.11575f), CardShape.NarrowCurve, TerrainType.Sand),
                new CheckpointInfo(14, new Vector3(-395.823f, -24.07071f, 18.43535f), CardShape.SShapedCurve, TerrainType.Sand),
                new CheckpointInfo(15, new Vector3(-524.8869f, -24.02614f, 165.9873f), CardShape.WideCurve, TerrainType.Sand),
                new CheckpointInfo(16, new Vector3(-322.3324f, -27.22872f, 325.9685f), CardShape.UShapedCurve, TerrainType.Sand),
                new CheckpointInfo(17, new Vector3(-277.0994f, -27.2254f, 301.7126f), CardShape.SpecialStraight, TerrainType.Sand),
                new CheckpointInfo(18, new Vector3(-104.3607f, -17.61897f, 284.3729f), CardShape.WideCurve, TerrainType.Sand),
                new CheckpointInfo(19, new Vector3(23.46618f, -0.7174734f, 364.5772f), CardShape.SpecialStraight, TerrainType.Sand),
                new CheckpointInfo(20, new Vector3(125.5114f, 6.817496f, 430.4366f), CardShape.NarrowCurve, TerrainType.Sand),
                new CheckpointInfo(21, new Vector3(84.4481f, 6.645728f, 566.9794f), CardShape.WideCurve, TerrainType.Sand),
                new CheckpointInfo(22, new Vector3(153.2932f, 6.663361f, 688.8143f), CardShape.SpecialStraight, TerrainType.Sand),
                new CheckpointInfo(23, new Vector3(371.9237f, 6.668182f, 628.322f), CardShape.WideCurve, TerrainType.Dirt),
                new CheckpointInfo(24, new Vector3(309.2729f, 6.662763f, 494.8306f), CardShape.UShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(25, new Vector3(279.939f, 6.419869f, 461.1374f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(26, new Vector3(354.5647f, -5.398335f, 240.3584f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(27, new Vector3(492.3163f, -13.38328f, 0.02372229f), CardShape.SShapedCurve, TerrainType.Dirt)
            },
            9, 2, 4, 5, 7,
            new TerrainType[] {TerrainType.Dirt, TerrainType.Sand},
            new Vector3(-471.6737f, 18.1141f, -380.7761f), 330.6419f, new Vector3(576.5015f, -24.75128f, -227.5384f), 332.4731f
        ) },
        { TrackType.Finland, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(1013.923f, 22.28574f, 815.9319f), CardShape.SShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(2, new Vector3(920.7161f, 14.60878f, 670.1913f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(3, new Vector3(860.3672f, 5.800069f, 409.4673f), CardShape.UShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(4, new Vector3(649.2396f, -2.651548f, 458.8752f), CardShape.NarrowCurve, TerrainType.Gravel),
                new CheckpointInfo(5, new Vector3(530.8974f, -2.50718f, 531.5574f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(6, new Vector3(394.3289f, 6.899068f, 813.8196f), CardShape.UShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(7, new Vector3(336.744f, 11.24074f, 794.4672f), CardShape.SpecialStraight, TerrainType.Dirt),
                new CheckpointInfo(8, new Vector3(12.59875f, 23.47168f, 743.0615f), CardShape.SShapedCurve, TerrainType.Dirt),
                new CheckpointInfo(9, new Vector3(-196.0103f, 14.62579f, 721.8788f), CardShape.NarrowCurve, TerrainType.Dirt),
                new CheckpointInfo(10, new Vector3(-239.7106f, 13.27876f, 650.4433f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(11, new Vector3(-115.8709f, 6.791386f, 298.3924f), CardShape.SShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(12, new Vector3(-183.0213f, 2.893959f, 59.31115f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(13, new Vector3(-116.4646f, -1.556765f, -68.02335f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(14, new Vector3(-68.20264f, -0.8294526f, -257.5101f), CardShape.SShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(15, new Vector3(4.245483f, 6.590424f, -531.3867f), CardShape.UShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(16, new Vector3(-99.52557f, 5.575044f, -610.6786f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(17, new Vector3(-284.0945f, 12.00193f, -945.089f), CardShape.WideCurve, TerrainType.Gravel),
                new CheckpointInfo(18, new Vector3(-392.4569f, 11.58382f, -898.8522f), CardShape.SpecialStraight, TerrainType.Gravel),
                new CheckpointInfo(19, new Vector3(-417.1058f, -0.3559192f, -498.8194f), CardShape.SShapedCurve, TerrainType.Gravel),
                new CheckpointInfo(20, new Vector3(-491.3724f, -0.3624415f, -200.0387f), CardShape.NarrowCurve, TerrainType.Gravel),
                new CheckpointInfo(21, new Vector3(-690.9603f, -4.626404f, -193.2095f), CardShape.SShapedCurve, TerrainType.Gravel)
            },
            7, 6, 3, 2, 3,
            new TerrainType[] {TerrainType.Gravel, TerrainType.Dirt},
            new Vector3(1038.007f, 25.0742f, 895.9192f), 14.47237f, new Vector3(-1006.442f, -24.96814f, -332.4724f), 38.2575f
        ) },
        { TrackType.Australia, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(1282.233f, 3.944707f, 331.0608f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(2, new Vector3(1104.479f, 0.08487804f, 49.94044f), CardShape.UShapedCurve, TerrainType.Loam),
                new CheckpointInfo(3, new Vector3(1044.852f, -0.1339237f, 26.44326f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(4, new Vector3(871.7357f, -2.223675f, -101.109f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(5, new Vector3(700.3911f, -2.343415f, -409.3728f), CardShape.SShapedCurve, TerrainType.Loam),
                new CheckpointInfo(6, new Vector3(493.4772f, 2.260942f, -574.9398f), CardShape.SpecialStraight, TerrainType.Mud),
                new CheckpointInfo(7, new Vector3(414.8866f, -0.06609482f, -816.0567f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(8, new Vector3(237.5384f, 0.9618932f, -872.9738f), CardShape.SShapedCurve, TerrainType.Mud),
                new CheckpointInfo(9, new Vector3(4.063302f, 7.494729f, -836.392f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(10, new Vector3(-153.1016f, 9.801136f, -881.2905f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(11, new Vector3(-272.1642f, 7.6888f, -825.0101f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(12, new Vector3(-443.3913f, -0.1752791f, -630.9874f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(13, new Vector3(-502.499f, -0.05483018f, -494.4035f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(14, new Vector3(-606.3618f, 1.025349f, -106.4331f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(15, new Vector3(-566.5854f, 3.433925f, -20.32493f), CardShape.SpecialStraight, TerrainType.Mud),
                new CheckpointInfo(16, new Vector3(-553.7075f, 4.634787f, 145.5421f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(17, new Vector3(-511.7922f, 5.615419f, 232.9106f), CardShape.WideCurve, TerrainType.Mud),
                new CheckpointInfo(18, new Vector3(-573.4547f, 5.497818f, 405.2086f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(19, new Vector3(-699.7867f, 3.046981f, 763.4299f), CardShape.UShapedCurve, TerrainType.Loam),
                new CheckpointInfo(20, new Vector3(-825.1517f, 5.149703f, 645.592f), CardShape.SShapedCurve, TerrainType.Loam),
                new CheckpointInfo(21, new Vector3(-960.931f, 5.465953f, 574.749f), CardShape.SpecialStraight, TerrainType.Loam),
                new CheckpointInfo(22, new Vector3(-1188.354f, 5.820831f, 336.4149f), CardShape.WideCurve, TerrainType.Loam),
                new CheckpointInfo(23, new Vector3(-1338.299f, 7.9032f, 372.8555f), CardShape.SpecialStraight, TerrainType.Mud),
                new CheckpointInfo(24, new Vector3(-1541.408f, 12.70464f, 686.7285f), CardShape.NarrowCurve, TerrainType.Mud),
                new CheckpointInfo(25, new Vector3(-1680.901f, 7.686623f, 522.4478f), CardShape.SShapedCurve, TerrainType.Loam),
                new CheckpointInfo(26, new Vector3(-1710.122f, 10.57327f, 354.7634f), CardShape.SpecialStraight, TerrainType.Loam)
            },
            10, 4, 3, 7, 2,
            new TerrainType[] {TerrainType.Loam, TerrainType.Mud},
            new Vector3(1370.41f, 2.342924f, 425.8412f), 44.66166f, new Vector3(-1735.653f, 1.43381f, 109.3379f), 2.162577f
        ) },
        { TrackType.France, new TrackInfo(
            new CheckpointInfo[]
            {
                new CheckpointInfo(1, new Vector3(-1331.036f, 26.6789f, -625.3704f), CardShape.SShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(2, new Vector3(-1243.654f, 26.23476f, -729.0205f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(3, new Vector3(-1247.255f, 18.93248f, -920.8694f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(4, new Vector3(-1164.43f, 16.05331f, -980.1223f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(5, new Vector3(-967.4003f, 4.789536f, -967.2747f), CardShape.SShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(6, new Vector3(-866.7758f, 1.801783f, -868.2024f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(7, new Vector3(-703.8572f, 9.259238f, -697.0379f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(8, new Vector3(-469.4417f, 17.01097f, -574.7618f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(9, new Vector3(-463.5653f, 16.07311f, -473.337f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(10, new Vector3(-605.0787f, 9.056788f, -197.7728f), CardShape.UShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(11, new Vector3(-536.0719f, 4.743356f, -194.7167f), CardShape.NarrowCurve, TerrainType.Tarmac),
                new CheckpointInfo(12, new Vector3(-409.6057f, 4.428389f, -177.6804f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(13, new Vector3(-240.2719f, 6.27955f, -69.20176f), CardShape.SShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(14, new Vector3(-26.51317f, 7.612154f, 115.7764f), CardShape.UShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(15, new Vector3(7.626045f, 7.522126f, 143.2693f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(16, new Vector3(155.4885f, 9.763007f, -22.5981f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(17, new Vector3(293.8529f, 14.48337f, -168.1025f), CardShape.WideCurve, TerrainType.Asphalt),
                new CheckpointInfo(18, new Vector3(416.688f, 13.60503f, -105.2844f), CardShape.SShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(19, new Vector3(430.5715f, 11.16279f, 3.6084f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(20, new Vector3(378.3267f, 8.754772f, 138.0935f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(21, new Vector3(433.8169f, 7.58338f, 202.1681f), CardShape.SShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(22, new Vector3(614.3806f, 6.270321f, 200.3887f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(23, new Vector3(929.2587f, 5.684696f, -20.93799f), CardShape.UShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(24, new Vector3(965.9576f, 4.41489f, -24.17777f), CardShape.SpecialStraight, TerrainType.Tarmac),
                new CheckpointInfo(25, new Vector3(999.5599f, -1.457155f, 138.7082f), CardShape.SShapedCurve, TerrainType.Tarmac),
                new CheckpointInfo(26, new Vector3(1190.484f, -7.96605f, 292.4687f), CardShape.NarrowCurve, TerrainType.Asphalt),
                new CheckpointInfo(27, new Vector3(1228.427f, -6.833655f, 358.8149f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(28, new Vector3(1069.561f, 7.137081f, 670.9599f), CardShape.WideCurve, TerrainType.Asphalt),
                new CheckpointInfo(29, new Vector3(959.8907f, 7.199374f, 751.8174f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(30, new Vector3(691.1082f, 6.018866f, 780.1494f), CardShape.SpecialStraight, TerrainType.Asphalt),
                new CheckpointInfo(31, new Vector3(444.262f, -9.036469f, 835.6502f), CardShape.SShapedCurve, TerrainType.Asphalt),
                new CheckpointInfo(32, new Vector3(137.6225f, -19.62245f, 801.4468f), CardShape.WideCurve, TerrainType.Asphalt)
            },
            14, 7, 5, 3, 3,
            new TerrainType[] {TerrainType.Asphalt, TerrainType.Tarmac},
            new Vector3(-1345.222f, 26.56733f, -614.6106f), 308.4326f, new Vector3(41.00864f, -21.00473f, 728.3206f), 2.389198f
        ) }
    };
}
