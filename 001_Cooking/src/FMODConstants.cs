/*
 * Holds FMOD Studio event identifiers as static members grouped in nested classes, with no
 * instances and no call order needed. Each event has a const path string named X plus "Path" and a
 * get-only FMOD.GUID property X that returns a private static field, which is parsed from a GUID
 * literal. Path constants are inlined into calling code at compile time. Each GUID field is built
 * only when its own class is first used. Only these classes could write the private fields and
 * none does, so the values stay fixed after initialization. Busses and Banks declare no
 * identifiers.
 */
using System;
using FMOD;
using FMODUnity;

/// <summary>
/// Sealed and given a private constructor, so it can be neither derived from nor created. Every
/// member is reached through the nested class chain, for example
/// FMODConstants.Events.Frying.FireOn.
/// </summary>
internal sealed class FMODConstants
{
    /// <summary>
    /// Private so that only this class could create an instance. The class has no instance members,
    /// so an instance would carry nothing.
    /// </summary>
    private FMODConstants()
    {
    }

    /// <summary>
    /// Root of the event tree. Each path constant equals "event:/" plus the chain of class names
    /// below Events plus the member name without "Path". For example, Events.Foods.Garlic.CutPath
    /// is "event:/Foods/Garlic/Cut" and Events.Frying.FireOnPath is "event:/Frying/FireOn".
    /// </summary>
    internal sealed class Events
    {
        /// <summary>
        /// Sits directly under Events, so its path has one segment after "event:/". As a const,
        /// this value is copied into calling code when that code is compiled, so callers built
        /// against an older value keep it until they are rebuilt.
        /// </summary>
        public const string WindowAmbiencePath = "event:/WindowAmbience";

        /// <summary>
        /// Private, so Events cannot be created, unlike the nested groups below, whose constructors
        /// are public.
        /// </summary>
        private Events()
        {
        }

        /// <summary>
        /// Get-only, so callers can read the GUID but cannot replace the private field behind it.
        /// </summary>
        public static FMOD.GUID WindowAmbience
        {
            get { return sm_WindowAmbience; }
        }

        /// <summary>
        /// Runs during Events' static initialization: System.Guid parses the literal and the result
        /// is converted to FMOD.GUID. A malformed literal throws FormatException here, which
        /// surfaces as TypeInitializationException on the first use of a static member of Events
        /// and again on every later use. Reading a const such as WindowAmbiencePath does not run
        /// this initializer.
        /// </summary>
        private static FMOD.GUID sm_WindowAmbience = new FMOD.GUID(new System.Guid("9ad17471-4123-4be4-b931-ba09fa5ddba7"));

        /// <summary>
        /// Public, but reachable only inside the assembly because its enclosing classes are
        /// internal. It is a type of its own, so using Frying runs only Frying's field
        /// initializers, not those of Events.
        /// </summary>
        public class Frying
        {
            /// <summary>
            /// Each Frying event appears twice, as a path constant here and as a GUID property
            /// below. Neither is derived from the other, so renaming or re-creating an event in the
            /// FMOD project means editing both literals.
            /// </summary>
            public const string FireOnPath = "event:/Frying/FireOn";
            public const string FireOffPath = "event:/Frying/FireOff";
            public const string FryingSizzlePath = "event:/Frying/FryingSizzle";


            /// <summary>
            /// Returns the GUID parsed from sm_FireOn. FireOnPath names the same action by path.
            /// </summary>
            public static FMOD.GUID FireOn
            {
                get { return sm_FireOn; }
            }

            public static FMOD.GUID FireOff
            {
                get { return sm_FireOff; }
            }

            public static FMOD.GUID FryingSizzle
            {
                get { return sm_FryingSizzle; }
            }

            /// <summary>
            /// Field initializers run in textual order when Frying is first used. The properties
            /// above read these fields only when they are called, so declaring the fields after the
            /// properties does not change what they return.
            /// </summary>
            private static FMOD.GUID sm_FireOn = new FMOD.GUID(
                new System.Guid("b743f600-5259-4198-9851-a2860ed24c38"));
            private static FMOD.GUID sm_FireOff = new FMOD.GUID(new System.Guid("7b6ee0a4-7997-4393-ab48-fb06547aa3af"));
            private static FMOD.GUID sm_FryingSizzle = new FMOD.GUID(
                new System.Guid("9d057530-6c5e-4606-b755-86f918447172"));

            /// <summary>
            /// Public, so instances can be created. They hold no instance data, so all use goes
            /// through the static members.
            /// </summary>
            public Frying()
            {
            }
        }

        /// <summary>
        /// Has no events of its own and only adds the "Foods" path segment. Each of its nine nested
        /// food classes exposes the same five actions: Cut, PickUp, Plate, Wok and Board, each as a
        /// path constant and a GUID property.
        /// </summary>
        public class Foods
        {
            public Foods()
            {
            }

            /// <summary>
            /// The food classes share member names but have no common base type or interface, so a
            /// food cannot be passed around as a value. Choosing a food's event at run time needs
            /// explicit branching over the classes. Adding a food means writing out all five
            /// constant, property and field triples.
            /// </summary>
            public class LargeScallion
            {
                /// <summary>
                /// LargeScallion and Scallion are separate groups: this path is
                /// "event:/Foods/LargeScallion/Cut", while Scallion.CutPath is
                /// "event:/Foods/Scallion/Cut", so the two never resolve to the same path.
                /// </summary>
                public const string CutPath = "event:/Foods/LargeScallion/Cut";
                public const string PickUpPath = "event:/Foods/LargeScallion/PickUp";
                public const string PlatePath = "event:/Foods/LargeScallion/Plate";
                public const string WokPath = "event:/Foods/LargeScallion/Wok";
                public const string BoardPath = "event:/Foods/LargeScallion/Board";

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                /// <summary>
                /// Inside this class, an unqualified Wok names this property, not the Events.Wok
                /// class, because member lookup finds the nearer name first. Code added here that
                /// needs the Wok group must write Events.Wok.
                /// </summary>
                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                /// <summary>
                /// One field per action. Each parses its own literal, but a bad literal on any line
                /// fails initialization of the whole LargeScallion class, so all five properties
                /// become unusable.
                /// </summary>
                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("3d9b6b16-c6bc-4aa4-9608-596b4d971403"));
                private static FMOD.GUID sm_PickUp = new FMOD.GUID(new System.Guid("4b28b25d-2902-4b13-92ca-5ec46077a739"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("a9fdff00-dbb1-43f7-929b-7e595ae4e472"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("be413505-5e94-4830-b00c-d8aa0e693831"));
                private static FMOD.GUID sm_Board = new FMOD.GUID(new System.Guid("8d1b76e8-66bd-4bc4-ba87-4cc42e91cdc8"));

                public LargeScallion()
                {
                }
            }

            /// <summary>
            /// Declares its members in a different order than LargeScallion. Each property returns
            /// its field by name, so the order only sets the sequence in which the literals are
            /// parsed.
            /// </summary>
            public class Garlic
            {
                public const string CutPath = "event:/Foods/Garlic/Cut";
                public const string PlatePath = "event:/Foods/Garlic/Plate";
                public const string BoardPath = "event:/Foods/Garlic/Board";
                public const string PickUpPath = "event:/Foods/Garlic/PickUp";
                public const string WokPath = "event:/Foods/Garlic/Wok";

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                /// <summary>
                /// The first read of any Garlic property, such as Garlic.Board, parses all five
                /// Garlic literals at once.
                /// </summary>
                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("930f0330-2889-48cf-b628-e583761a183c"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("8de55ca0-ed31-4a8a-b59c-81ee9b549d2e"));
                private static FMOD.GUID sm_Board = new FMOD.GUID(new System.Guid("fc30d1a1-dd33-470a-82fb-258df9acf4d1"));
                private static FMOD.GUID sm_PickUp = new FMOD.GUID(new System.Guid("a61f7db8-b2a8-430f-99a5-53a93c46fe5e"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("998be2e9-1b2b-4004-aaa9-6b2fb62e49f1"));

                public Garlic()
                {
                }
            }

            /// <summary>
            /// Same five actions as the other foods. Events.Foods.Beef.WokPath is
            /// "event:/Foods/Beef/Wok", and Events.Foods.Beef.Wok returns the GUID built from
            /// sm_Wok.
            /// </summary>
            public class Beef
            {
                public const string CutPath = "event:/Foods/Beef/Cut";
                public const string WokPath = "event:/Foods/Beef/Wok";
                public const string PickUpPath = "event:/Foods/Beef/PickUp";
                public const string PlatePath = "event:/Foods/Beef/Plate";
                public const string BoardPath = "event:/Foods/Beef/Board";

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("07059461-4aa5-4a66-95a7-8af1f47e1166"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("1f8b3e78-4a44-4763-a40b-2a9a6183f5ee"));
                private static FMOD.GUID sm_PickUp = new FMOD.GUID(new System.Guid("6ab93b87-f4b2-420a-96e5-df0d0f8d6675"));
                private static FMOD.GUID sm_Plate = new FMOD.GUID(new System.Guid("954e99cd-a9a5-42d3-9257-f88b6d30988d"));
                private static FMOD.GUID sm_Board = new FMOD.GUID(new System.Guid("02dc95e8-bd8a-4400-abff-c18264fdfd89"));

                public Beef()
                {
                }
            }

            /// <summary>
            /// One Pepper group with no red and green split, while Tags has separate RedPepper and
            /// GreenPepper names.
            /// </summary>
            public class Pepper
            {
                public const string CutPath = "event:/Foods/Pepper/Cut";
                public const string WokPath = "event:/Foods/Pepper/Wok";
                public const string BoardPath = "event:/Foods/Pepper/Board";
                public const string PlatePath = "event:/Foods/Pepper/Plate";
                public const string PickUpPath = "event:/Foods/Pepper/PickUp";

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                /// <summary>
                /// Five independent literals. Two Pepper fields are wrapped onto two lines, which
                /// has no effect on their values.
                /// </summary>
                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("abfaf98b-396d-4dba-aabf-2caffdc3110b"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("bc8c6255-95e7-4ad6-b432-6fbf61bc15d9"));
                private static FMOD.GUID sm_Board = new FMOD.GUID(new System.Guid("ff48f75e-01d3-42f3-9dc3-5200c083cf28"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("b4120377-5a55-43f1-9901-2e4c6f5fc208"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("80a1b8e1-4f86-4abf-a8f5-60fc20a3f19b"));

                public Pepper()
                {
                }
            }

            /// <summary>
            /// Reading a const member such as Ginger.CutPath costs nothing at run time. Reading a
            /// GUID property triggers Ginger's five field initializers.
            /// </summary>
            public class Ginger
            {
                public const string CutPath = "event:/Foods/Ginger/Cut";
                public const string PlatePath = "event:/Foods/Ginger/Plate";
                public const string PickUpPath = "event:/Foods/Ginger/PickUp";
                public const string WokPath = "event:/Foods/Ginger/Wok";
                public const string BoardPath = "event:/Foods/Ginger/Board";

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("12db603a-9d7b-4c03-a007-f972a0e301f2"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("2af36d72-0957-4d89-abf9-5f9db0390e84"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("f481f97b-3bd8-4e1f-8554-def56c46c783"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("fdb8277c-5906-457b-9e86-841e9f3d8252"));
                private static FMOD.GUID sm_Board =
                    new FMOD.GUID(new System.Guid("c6c7dacb-0851-41ec-afaa-2d2349cdbef3"));

                public Ginger()
                {
                }
            }

            /// <summary>
            /// The path strings are literals, not computed from the class nesting. Moving this
            /// class under another group would leave its paths unchanged, so class and paths must
            /// be edited together.
            /// </summary>
            public class Tofu
            {
                public const string CutPath = "event:/Foods/Tofu/Cut";
                public const string WokPath = "event:/Foods/Tofu/Wok";
                public const string PlatePath = "event:/Foods/Tofu/Plate";
                public const string PickUpPath = "event:/Foods/Tofu/PickUp";
                public const string BoardPath = "event:/Foods/Tofu/Board";

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("597608fc-0e85-4448-8817-666931967f3e"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("5a261b2a-115c-4792-8352-5b8c4051945f"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("e6553b85-c49f-44a6-a9db-531301393f71"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("90768095-e4fd-4cd4-b5e7-b4b945a78e55"));
                private static FMOD.GUID sm_Board =
                    new FMOD.GUID(new System.Guid("e0c2e6ec-6bb7-4189-8636-4438b09a42e3"));

                public Tofu()
                {
                }
            }

            /// <summary>
            /// The "Shiitake" segment in each path must match the event's name in the FMOD project,
            /// since path lookup goes by the string.
            /// </summary>
            public class Shiitake
            {
                public const string CutPath = "event:/Foods/Shiitake/Cut";
                public const string BoardPath = "event:/Foods/Shiitake/Board";
                public const string WokPath = "event:/Foods/Shiitake/Wok";
                public const string PickUpPath = "event:/Foods/Shiitake/PickUp";
                public const string PlatePath = "event:/Foods/Shiitake/Plate";

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                /// <summary>
                /// Each field takes the literal exactly as written. Two food classes share no GUID
                /// fields, so editing one class never changes another's values.
                /// </summary>
                private static FMOD.GUID sm_Cut =
                    new FMOD.GUID(new System.Guid("4e702e7a-f24f-4eac-8dd2-b195cb56673d"));
                private static FMOD.GUID sm_Board =
                    new FMOD.GUID(new System.Guid("f3c5304c-d07d-4321-9c36-ca6c3c31f208"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(
                    new System.Guid("d66f311f-8766-4f06-95ea-c99edd899581"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("9028fc70-3cc9-4150-a6b2-7f6cf1a46268"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("f67a977f-eb6d-4a59-8a92-c20427527dae"));

                public Shiitake()
                {
                }
            }

            /// <summary>
            /// Declares Board first and Cut fourth, but exposes the same five actions as every
            /// other food class. The name is used as it stands in both the class and its paths.
            /// </summary>
            public class ChoyBok
            {
                public const string BoardPath = "event:/Foods/ChoyBok/Board";
                public const string PlatePath = "event:/Foods/ChoyBok/Plate";
                public const string PickUpPath = "event:/Foods/ChoyBok/PickUp";
                public const string CutPath = "event:/Foods/ChoyBok/Cut";
                public const string WokPath = "event:/Foods/ChoyBok/Wok";

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                private static FMOD.GUID sm_Board =
                    new FMOD.GUID(new System.Guid("90a09225-2a24-4a0d-8b42-a0e2fe585a6b"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("b88da18a-327f-408f-b654-b1a65b7499eb"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("c3c1aba4-ad88-49ac-bdbb-b6a3f64914ba"));
                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("7df8fea5-c031-4f6e-9362-9c8d55e81a22"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("505719e0-6f0f-46d5-b6c2-01fbc4078d66"));

                public ChoyBok()
                {
                }
            }

            /// <summary>
            /// The shorter-named counterpart of LargeScallion, with its own paths under
            /// "event:/Foods/Scallion/".
            /// </summary>
            public class Scallion
            {
                public const string BoardPath = "event:/Foods/Scallion/Board";
                public const string PlatePath = "event:/Foods/Scallion/Plate";
                public const string WokPath = "event:/Foods/Scallion/Wok";
                public const string CutPath = "event:/Foods/Scallion/Cut";
                public const string PickUpPath = "event:/Foods/Scallion/PickUp";

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                private static FMOD.GUID sm_Board =
                    new FMOD.GUID(new System.Guid("c7d37a0f-967c-43b6-bd5c-2ba67c3714b1"));
                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("cdc3b95c-8552-44f2-affe-b0e03810b361"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("2f72a5b0-f5f3-4add-bc4b-898de40a118f"));
                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("5c517bd0-2864-4001-90f4-b699059fc6eb"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("91f26ee8-0d25-4f40-98f2-eb86c0d2b7e6"));

                public Scallion()
                {
                }
            }

            /// <summary>
            /// The last food group. A new food follows the same shape: a class under Foods whose
            /// paths read "event:/Foods/&lt;Name&gt;/&lt;Action&gt;", with a property and field for
            /// each path.
            /// </summary>
            public class YellowCroaker
            {
                public const string PlatePath = "event:/Foods/YellowCroaker/Plate";
                public const string PickUpPath = "event:/Foods/YellowCroaker/PickUp";
                public const string WokPath = "event:/Foods/YellowCroaker/Wok";
                public const string CutPath = "event:/Foods/YellowCroaker/Cut";
                public const string BoardPath = "event:/Foods/YellowCroaker/Board";

                public static FMOD.GUID Plate
                {
                    get { return sm_Plate; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID Wok
                {
                    get { return sm_Wok; }
                }

                public static FMOD.GUID Cut
                {
                    get { return sm_Cut; }
                }

                public static FMOD.GUID Board
                {
                    get { return sm_Board; }
                }

                private static FMOD.GUID sm_Plate =
                    new FMOD.GUID(new System.Guid("2bb6a310-6d1d-4f95-b459-bc36fbaf3fab"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("4600b5a9-3a62-43ef-9bfd-f80c3d60078e"));
                private static FMOD.GUID sm_Wok = new FMOD.GUID(new System.Guid("ed643cb1-13cc-44d2-a53d-21d7555e539a"));
                private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("4b8518c3-0651-4e05-9534-44b8eb999c52"));
                private static FMOD.GUID sm_Board =
                    new FMOD.GUID(new System.Guid("9dc74be6-d6ed-4601-8667-bea086825777"));

                public YellowCroaker()
                {
                }
            }
        }

        /// <summary>
        /// Tool events outside Foods. Knife.CutPath is "event:/Knife/Cut", separate from each
        /// food's Cut path, such as "event:/Foods/Beef/Cut".
        /// </summary>
        public class Knife
        {
            public const string ActivePath = "event:/Knife/Active";
            public const string CutPath = "event:/Knife/Cut";
            /// <summary>
            /// The member name and path segment Deactive are used as written; lookup by path needs
            /// this exact spelling.
            /// </summary>
            public const string DeactivePath = "event:/Knife/Deactive";

            public static FMOD.GUID Active
            {
                get { return sm_Active; }
            }

            public static FMOD.GUID Cut
            {
                get { return sm_Cut; }
            }

            public static FMOD.GUID Deactive
            {
                get { return sm_Deactive; }
            }

            /// <summary>
            /// Three GUIDs built together the first time Knife is used.
            /// </summary>
            private static FMOD.GUID sm_Active = new FMOD.GUID(new System.Guid("05baeb26-0cdb-4e01-9aa2-3ac719036d58"));
            private static FMOD.GUID sm_Cut = new FMOD.GUID(new System.Guid("e914b997-c986-427c-9e28-3d8d146156ce"));
            private static FMOD.GUID sm_Deactive = new FMOD.GUID(new System.Guid("e48364af-8c4c-407f-81ac-7c400adb4342"));

            public Knife()
            {
            }
        }

        /// <summary>
        /// Holds a single event, Eat. Its one field initializer is the only work done when Taste is
        /// first used.
        /// </summary>
        public class Taste
        {
            public const string EatPath = "event:/Taste/Eat";

            public static FMOD.GUID Eat
            {
                get { return sm_Eat; }
            }

            private static FMOD.GUID sm_Eat = new FMOD.GUID(
                new System.Guid("75d6815f-e60d-441a-a2b6-2c054e1ea214"));

            public Taste()
            {
            }
        }

        /// <summary>
        /// Mixes events of its own with three nested groups. Phone.Hover ("event:/Phone/Hover") and
        /// Phone.UI.Hover ("event:/Phone/UI/Hover") share a member name but have different paths
        /// and separate GUID literals, so the qualifying class decides which one a caller gets.
        /// </summary>
        public class Phone
        {
            public const string MoveDownPath = "event:/Phone/MoveDown";
            public const string MoveUpPath = "event:/Phone/MoveUp";
            public const string HoverPath = "event:/Phone/Hover";

            public static FMOD.GUID MoveDown
            {
                get { return sm_MoveDown; }
            }

            public static FMOD.GUID MoveUp
            {
                get { return sm_MoveUp; }
            }

            public static FMOD.GUID Hover
            {
                get { return sm_Hover; }
            }

            /// <summary>
            /// These three fields belong to Phone alone. The nested groups below initialize their
            /// own fields separately.
            /// </summary>
            private static FMOD.GUID sm_MoveDown =
                new FMOD.GUID(new System.Guid("7d63102f-de12-4add-827a-cd21fd754d41"));
            private static FMOD.GUID sm_MoveUp = new FMOD.GUID(new System.Guid("75516ca6-fa85-42e0-b4dc-69c30aa824ff"));
            private static FMOD.GUID sm_Hover = new FMOD.GUID(new System.Guid("87dc396c-c4cd-40ea-8945-aa62ffa6de4b"));

            public Phone()
            {
            }

            /// <summary>
            /// Nested types initialize independently: reading Camera.Shot parses only the Camera
            /// literal and does not run Phone's field initializers.
            /// </summary>
            public class Camera
            {
                public const string ShotPath = "event:/Phone/Camera/Shot";

                public static FMOD.GUID Shot
                {
                    get { return sm_Shot; }
                }

                private static FMOD.GUID sm_Shot =
                    new FMOD.GUID(new System.Guid("9af45661-5e9d-4d93-bae3-91eded324a76"));

                public Camera()
                {
                }
            }

            /// <summary>
            /// Three events, each with a path under "event:/Phone/Message/" and its own GUID field.
            /// </summary>
            public class Message
            {
                public const string ReceiveMessagePath = "event:/Phone/Message/ReceiveMessage";
                public const string VibratePath = "event:/Phone/Message/Vibrate";
                public const string SendMessagePath = "event:/Phone/Message/SendMessage";

                public static FMOD.GUID ReceiveMessage
                {
                    get { return sm_ReceiveMessage; }
                }

                public static FMOD.GUID Vibrate
                {
                    get { return sm_Vibrate; }
                }

                public static FMOD.GUID SendMessage
                {
                    get { return sm_SendMessage; }
                }

                private static FMOD.GUID sm_ReceiveMessage =
                    new FMOD.GUID(new System.Guid("d801cf9b-8de0-4312-a985-4cdf79364977"));
                private static FMOD.GUID sm_Vibrate =
                    new FMOD.GUID(new System.Guid("4a49f3c4-9ef5-44cc-8278-2769f0ea979e"));
                private static FMOD.GUID sm_SendMessage =
                    new FMOD.GUID(new System.Guid("d1b382f4-a0bd-4fa1-b874-2e0d457e017b"));

                public Message()
                {
                }
            }

            /// <summary>
            /// Inside UI, an unqualified Hover means UI.Hover. Reaching the outer Phone.Hover from
            /// here needs the Phone qualifier.
            /// </summary>
            public class UI
            {
                public const string ClickPath = "event:/Phone/UI/Click";
                public const string HoverPath = "event:/Phone/UI/Hover";

                public static FMOD.GUID Click
                {
                    get { return sm_Click; }
                }

                public static FMOD.GUID Hover
                {
                    get { return sm_Hover; }
                }

                private static FMOD.GUID sm_Click = new FMOD.GUID(new System.Guid("bc9d657b-0884-4a92-9d53-ed869436f10c"));
                private static FMOD.GUID sm_Hover = new FMOD.GUID(new System.Guid("8784e894-e256-412f-bea1-e6d9c514b265"));

                public UI()
                {
                }
            }
        }

        /// <summary>
        /// Open and Close are separate events with separate GUIDs. Nothing here pairs them.
        /// </summary>
        public class Fridge
        {
            public const string OpenPath = "event:/Fridge/Open";
            public const string ClosePath = "event:/Fridge/Close";

            public static FMOD.GUID Open
            {
                get { return sm_Open; }
            }

            public static FMOD.GUID Close
            {
                get { return sm_Close; }
            }

            private static FMOD.GUID sm_Open = new FMOD.GUID(new System.Guid("1daf1404-1b3b-4b17-a24c-93d87caed7ce"));
            private static FMOD.GUID sm_Close = new FMOD.GUID(new System.Guid("c017d9da-7045-4e2f-88a4-5202f584ce98"));

            public Fridge()
            {
            }
        }

        /// <summary>
        /// Events for the wok itself, separate from the per-food Wok events: Events.Wok.PickUpPath
        /// is "event:/Wok/PickUp", while Events.Foods.Tofu.PickUpPath is
        /// "event:/Foods/Tofu/PickUp".
        /// </summary>
        public class Wok
        {
            public const string PutBackPath = "event:/Wok/PutBack";
            public const string PickUpPath = "event:/Wok/PickUp";

            public static FMOD.GUID PutBack
            {
                get { return sm_PutBack; }
            }

            public static FMOD.GUID PickUp
            {
                get { return sm_PickUp; }
            }

            private static FMOD.GUID sm_PutBack =
                new FMOD.GUID(new System.Guid("2fff6005-2cfe-4f49-bdf6-1621c74a8697"));
            private static FMOD.GUID sm_PickUp = new FMOD.GUID(new System.Guid("f0e0274a-0a72-4b39-a05a-3d679d5d2adc"));

            public Wok()
            {
            }
        }

        /// <summary>
        /// Like Foods, adds only a path segment. Its three classes, Sauce, Salt and Oil, each have
        /// the same four actions: PickUp, PourStart, PourEnd and PutBack.
        /// </summary>
        public class Seasoning
        {
            public Seasoning()
            {
            }

            public class Sauce
            {
                /// <summary>
                /// PourStart and PourEnd are two distinct events with separate paths and GUIDs.
                /// Nothing in this class links them.
                /// </summary>
                public const string PourEndPath = "event:/Seasoning/Sauce/PourEnd";
                public const string PickUpPath = "event:/Seasoning/Sauce/PickUp";
                public const string PourStartPath = "event:/Seasoning/Sauce/PourStart";
                public const string PutBackPath = "event:/Seasoning/Sauce/PutBack";

                public static FMOD.GUID PourEnd
                {
                    get { return sm_PourEnd; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID PourStart
                {
                    get { return sm_PourStart; }
                }

                public static FMOD.GUID PutBack
                {
                    get { return sm_PutBack; }
                }

                /// <summary>
                /// The first read of any Sauce property, such as Sauce.PickUp, also parses the
                /// PourEnd, PourStart and PutBack literals, because all four are static fields of
                /// Sauce.
                /// </summary>
                private static FMOD.GUID sm_PourEnd = new FMOD.GUID(
                    new System.Guid("61f5152e-e941-4add-87ca-67b1b051e48f"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("6365a178-c197-4359-9899-fc2ce4a19757"));
                private static FMOD.GUID sm_PourStart =
                    new FMOD.GUID(new System.Guid("8fa111cb-d812-4e27-9aec-a80a2e8c3b9e"));
                private static FMOD.GUID sm_PutBack =
                    new FMOD.GUID(new System.Guid("0d8405ff-9761-4863-a93e-e5ba8171b7b7"));

                public Sauce()
                {
                }
            }

            /// <summary>
            /// Same four actions as Sauce, under "event:/Seasoning/Salt/". The member order differs
            /// but has no effect on values.
            /// </summary>
            public class Salt
            {
                public const string PourStartPath = "event:/Seasoning/Salt/PourStart";
                public const string PutBackPath = "event:/Seasoning/Salt/PutBack";
                public const string PickUpPath = "event:/Seasoning/Salt/PickUp";
                public const string PourEndPath = "event:/Seasoning/Salt/PourEnd";

                public static FMOD.GUID PourStart
                {
                    get { return sm_PourStart; }
                }

                public static FMOD.GUID PutBack
                {
                    get { return sm_PutBack; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID PourEnd
                {
                    get { return sm_PourEnd; }
                }

                private static FMOD.GUID sm_PourStart =
                    new FMOD.GUID(new System.Guid("99daa733-5a17-4ad3-b36e-640ea25fce22"));
                private static FMOD.GUID sm_PutBack =
                    new FMOD.GUID(new System.Guid("e358da6a-c572-43b6-a798-5d34fb4e7be8"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("2cd18679-c04c-467c-811f-8b339a1d40c3"));
                private static FMOD.GUID sm_PourEnd = new FMOD.GUID(
                    new System.Guid("8e38029c-520f-4203-a1fb-602c787be248"));

                public Salt()
                {
                }
            }

            /// <summary>
            /// Same four actions again, under "event:/Seasoning/Oil/".
            /// </summary>
            public class Oil
            {
                public const string PourStartPath = "event:/Seasoning/Oil/PourStart";
                public const string PickUpPath = "event:/Seasoning/Oil/PickUp";
                public const string PourEndPath = "event:/Seasoning/Oil/PourEnd";
                public const string PutBackPath = "event:/Seasoning/Oil/PutBack";

                public static FMOD.GUID PourStart
                {
                    get { return sm_PourStart; }
                }

                public static FMOD.GUID PickUp
                {
                    get { return sm_PickUp; }
                }

                public static FMOD.GUID PourEnd
                {
                    get { return sm_PourEnd; }
                }

                public static FMOD.GUID PutBack
                {
                    get { return sm_PutBack; }
                }

                private static FMOD.GUID sm_PourStart =
                    new FMOD.GUID(new System.Guid("ab888394-34a2-4f27-a66c-0342e0f1cdc9"));
                private static FMOD.GUID sm_PickUp =
                    new FMOD.GUID(new System.Guid("770d12d0-fe51-46be-bb52-9b153f5ef147"));
                private static FMOD.GUID sm_PourEnd = new FMOD.GUID(
                    new System.Guid("52cd8bd9-14ef-4ab3-ae85-007aab670848"));
                private static FMOD.GUID sm_PutBack =
                    new FMOD.GUID(new System.Guid("985198e7-dbc4-4e0a-8775-454622945b54"));

                public Oil()
                {
                }
            }
        }

        /// <summary>
        /// Holds one music event. Its path has the same shape as the sound events, under
        /// "event:/Musics/".
        /// </summary>
        public class Musics
        {
            public const string ClairDeLunePath = "event:/Musics/ClairDeLune";

            public static FMOD.GUID ClairDeLune
            {
                get { return sm_ClairDeLune; }
            }

            private static FMOD.GUID sm_ClairDeLune =
                new FMOD.GUID(new System.Guid("94722102-8e41-4be4-b7da-d6f7131b43d1"));

            public Musics()
            {
            }
        }
    }

    /// <summary>
    /// Declares nothing but a private constructor, so it supplies no bus identifiers and cannot be
    /// created or derived from.
    /// </summary>
    internal sealed class Busses
    {
        private Busses()
        {
        }
    }

    /// <summary>
    /// Likewise empty apart from its private constructor, so it holds no bank identifiers.
    /// </summary>
    internal sealed class Banks
    {
        private Banks()
        {
        }
    }
}
