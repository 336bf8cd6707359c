/*
 * Holds the default configuration for every field, page and group of a report, each as a
 * ReportFieldDefinition with a label and Active and Required flags. The constructor gives every
 * property its own new definition, so two instances built by it share no objects. Changing one
 * instance's flags therefore leaves the others alone. The properties stay settable, and the type
 * is marked [Serializable] so that a configured set can go through runtime serialization.
 */
using System;

namespace LorreLor.ViewDefinition
{


    [Serializable]
    public class ReportTypeFieldDefinitions
    {
        /// <summary>
        /// Most entries start active and optional. OilMajor, PscOrganisation and PscAuthority start
        /// inactive yet required, which shows the two flags are set independently of each other.
        /// </summary>
        public ReportTypeFieldDefinitions()
        {
            // Among the header entries, Vessel, ReportType, Template, InspectionDate,
            // InspectionPort and InspectionStatus start required. InternalNumber and
            // NextInspectionDate start active but optional.
            InternalNumber = new ReportFieldDefinition { Description = "Internal Number", Active = true, Required = false };
            Vessel = new ReportFieldDefinition { Description = "Vessel Name", Active = true, Required = true };
            ReportType = new ReportFieldDefinition { Description = "Report Type", Active = true, Required = true };
            // OilMajor uses the same inactive but required pairing as the Psc entries below.
            OilMajor = new ReportFieldDefinition { Description = "Oil Major", Active = false, Required = true };
            // Template carries the label Questionnaire rather than its property name.
            Template = new ReportFieldDefinition { Description = "Questionnaire", Active = true, Required = true };
            InspectionDate = new ReportFieldDefinition { Description = "Inspection Date", Active = true, Required = true };
            NextInspectionDate = new ReportFieldDefinition { Description = "Next Inspection Date", Active = true, Required = false };
            InspectionPort = new ReportFieldDefinition { Description = "Inspection Port", Active = true, Required = true };
            // FlexibleField3 carries the label Berth and starts inactive and optional.
            FlexibleField3 = new ReportFieldDefinition { Description = "Berth", Active = false, Required = false };
            InspectionStatus = new ReportFieldDefinition { Description = "Inspection Status", Active = true, Required = true };
            // Inspector and InspectionCost start inactive and optional.
            Inspector = new ReportFieldDefinition { Description = "Inspector", Active = false, Required = false };
            InspectionCost = new ReportFieldDefinition { Description = "Inspection Cost", Active = false, Required = false };

            // The personnel entries, from CompanyRepresentative to ChiefEngineer, all start active
            // and optional.
            CompanyRepresentative = new ReportFieldDefinition { Description = "Company Representative", Active = true, Required = false };
            Master = new ReportFieldDefinition { Description = "Master", Active = true, Required = false };
            FirstOfficer = new ReportFieldDefinition { Description = "First Officer", Active = true, Required = false };
            SecondOfficer = new ReportFieldDefinition { Description = "Second Officer", Active = true, Required = false };
            ChiefEngineer = new ReportFieldDefinition { Description = "Chief Engineer", Active = true, Required = false };

            // FlexibleField2 and FlexibleField1 carry the complainant labels and start inactive.
            // They are set in reverse numeric order, but each keeps its own label.
            FlexibleField2 = new ReportFieldDefinition { Description = "Complainant Company", Active = false, Required = false };
            FlexibleField1 = new ReportFieldDefinition { Description = "Complainant Name", Active = false, Required = false };

            // The Psc entries start inactive but required.
            PscOrganisation = new ReportFieldDefinition { Description = "Psc Organisation", Active = false, Required = true };
            PscAuthority = new ReportFieldDefinition { Description = "Psc Authority", Active = false, Required = true };

            // Comment is a separate entry from CommentPage, which is set below with the label
            // Comments.
            Comment = new ReportFieldDefinition { Description = "Comment", Active = true, Required = false };

            // The page and group entries, from ActionPage to ActionCodeGroup, all start active and
            // optional. Several labels differ from their property names; for example,
            // TreeViewGroup is labelled Questions and RepetitionsPage is labelled Fleet
            // Repetition.
            ActionPage = new ReportFieldDefinition { Description = "Action", Active = true, Required = false };
            CommentPage = new ReportFieldDefinition { Description = "Comments", Active = true, Required = false };
            AdditionalCommentsPage = new ReportFieldDefinition { Description = "Additional Comments", Active = true, Required = false };
            AttachedFilesPage = new ReportFieldDefinition { Description = "Attached Files", Active = true, Required = false };
            RepetitionsPage = new ReportFieldDefinition { Description = "Fleet Repetition", Active = true, Required = false };
            TreeViewGroup = new ReportFieldDefinition { Description = "Questions", Active = true, Required = false };
            QuestionGroup = new ReportFieldDefinition { Description = "Question Text", Active = true, Required = false };
            ActionCodeGroup = new ReportFieldDefinition { Description = "Action Code", Active = true, Required = false };

            // The observation detail entries, from Analysis to CloseOutDateResponsible, all start
            // active and optional. Some labels differ from the names: OwnerComment is labelled
            // Company Reply and SuggestedCorrectiveAction is labelled Corrective Action.
            Analysis = new ReportFieldDefinition { Description = "Analysis", Active = true, Required = false };
            GuidanceNotes = new ReportFieldDefinition { Description = "Guidance Text", Active = true, Required = false };
            InspectorComment = new ReportFieldDefinition { Description = "Inspector Comment", Active = true, Required = false };
            OwnerComment = new ReportFieldDefinition { Description = "Company Reply", Active = true, Required = false };
            RootCause = new ReportFieldDefinition { Description = "Root Cause", Active = true, Required = false };
            ImmediateAction = new ReportFieldDefinition { Description = "Immediate Action", Active = true, Required = false };
            SuggestedCorrectiveAction = new ReportFieldDefinition { Description = "Corrective Action", Active = true, Required = false };
            PreventiveAction = new ReportFieldDefinition { Description = "Preventive Action", Active = true, Required = false };
            QuestionNumber = new ReportFieldDefinition { Description = "Question Number", Active = true, Required = false };
            Answer = new ReportFieldDefinition { Description = "Answer", Active = true, Required = false };
            Deficiency = new ReportFieldDefinition { Description = "Deficiency", Active = true, Required = false };
            TargetDate = new ReportFieldDefinition { Description = "Target date", Active = true, Required = false };
            TargetDateResponsible = new ReportFieldDefinition { Description = "Target date responsible", Active = true, Required = false };
            CloseOutDate = new ReportFieldDefinition { Description = "Close out date", Active = true, Required = false };
            CloseOutDateResponsible = new ReportFieldDefinition { Description = "Close out date responsible", Active = true, Required = false };

            // This group also starts active and optional; GeneralReference is labelled Sire
            // Reference.
            Severity = new ReportFieldDefinition { Description = "Severity", Active = true, Required = false };
            Cause = new ReportFieldDefinition { Description = "Cause", Active = true, Required = false };
            DirectCauses = new ReportFieldDefinition { Description = "Direct causes", Active = true, Required = false };
            Responsiblity = new ReportFieldDefinition { Description = "Responsibility", Active = true, Required = false };
            GeneralReference = new ReportFieldDefinition { Description = "Sire Reference", Active = true, Required = false };
            // The two incident entries are labelled Select incident category and Incident
            // category.
            HseEventButton = new ReportFieldDefinition { Description = "Select incident category", Active = true, Required = false };
            HseEventCategoryHeadline = new ReportFieldDefinition { Description = "Incident category", Active = true, Required = false };

            // ObservationTab is labelled Findings and starts active and optional.
            ObservationTab = new ReportFieldDefinition { Description = "Findings", Active = true, Required = false };
            // The two leading spaces are part of the label text, so any display of CausePage or
            // ControlPage shows them.
            CausePage = new ReportFieldDefinition { Description = "  Cause", Active = true, Required = false };
            ControlPage = new ReportFieldDefinition { Description = "  Control", Active = true, Required = false };

        }
        /// <summary>
        /// Properties are declared in a different order from the constructor, but each one is
        /// assigned there, so none starts null.
        /// </summary>
        public ReportFieldDefinition PreventiveAction { get; set; }
        public ReportFieldDefinition DirectCauses { get; set; }
        public ReportFieldDefinition ControlPage { get; set; }
        public ReportFieldDefinition CausePage { get; set; }
        public ReportFieldDefinition HseEventCategoryHeadline { get; set; }
        public ReportFieldDefinition HseEventButton { get; set; }
        public ReportFieldDefinition QuestionGroup { get; set; }
        public ReportFieldDefinition TreeViewGroup { get; set; }

        public ReportFieldDefinition RepetitionsPage { get; set; }
        public ReportFieldDefinition AttachedFilesPage { get; set; }
        public ReportFieldDefinition AdditionalCommentsPage { get; set; }
        public ReportFieldDefinition CommentPage { get; set; }
        public ReportFieldDefinition ActionPage { get; set; }

        public ReportFieldDefinition GuidanceNotes { get; set; }
        public ReportFieldDefinition Analysis { get; set; }

        public ReportFieldDefinition InternalNumber { get; set; }
        public ReportFieldDefinition Vessel { get; set; }
        /// <summary>
        /// This ReportType is a field definition, not the ReportType record that ReportTypeQuery
        /// returns; it defaults to an active, required entry.
        /// </summary>
        public ReportFieldDefinition ReportType { get; set; }
        public ReportFieldDefinition OilMajor { get; set; }
        public ReportFieldDefinition Template { get; set; }
        public ReportFieldDefinition InspectionDate { get; set; }
        public ReportFieldDefinition NextInspectionDate { get; set; }
        public ReportFieldDefinition InspectionPort { get; set; }
        public ReportFieldDefinition InspectionStatus { get; set; }
        public ReportFieldDefinition Inspector { get; set; }
        public ReportFieldDefinition InspectionCost { get; set; }
        public ReportFieldDefinition CompanyRepresentative { get; set; }
        public ReportFieldDefinition Master { get; set; }
        public ReportFieldDefinition FirstOfficer { get; set; }
        public ReportFieldDefinition SecondOfficer { get; set; }
        public ReportFieldDefinition ChiefEngineer { get; set; }
        /// <summary>
        /// The three FlexibleField properties default to the Complainant Company, Complainant Name
        /// and Berth labels respectively, and all start inactive.
        /// </summary>
        public ReportFieldDefinition FlexibleField2 { get; set; }
        public ReportFieldDefinition FlexibleField1 { get; set; }
        public ReportFieldDefinition FlexibleField3 { get; set; }
        /// <summary>
        /// Both Psc properties default to inactive but required, so a caller that reads Required
        /// alone would treat them as mandatory.
        /// </summary>
        public ReportFieldDefinition PscOrganisation { get; set; }
        public ReportFieldDefinition PscAuthority { get; set; }
        public ReportFieldDefinition Comment { get; set; }
        public ReportFieldDefinition ActionCodeGroup { get; set; }
        /// <summary>
        /// ObservationTab defaults to the Findings label, while CausePage and ControlPage default
        /// to the indented Cause and Control labels.
        /// </summary>
        public ReportFieldDefinition ObservationTab { get; set; }
        public ReportFieldDefinition InspectorComment { get; set; }
        public ReportFieldDefinition OwnerComment { get; set; }
        public ReportFieldDefinition RootCause { get; set; }
        public ReportFieldDefinition ImmediateAction { get; set; }
        public ReportFieldDefinition SuggestedCorrectiveAction { get; set; }
        public ReportFieldDefinition QuestionNumber { get; set; }
        public ReportFieldDefinition Answer { get; set; }
        public ReportFieldDefinition Deficiency { get; set; }
        public ReportFieldDefinition TargetDate { get; set; }
        public ReportFieldDefinition TargetDateResponsible { get; set; }
        public ReportFieldDefinition CloseOutDate { get; set; }
        public ReportFieldDefinition CloseOutDateResponsible { get; set; }

        public ReportFieldDefinition Severity { get; set; }
        public ReportFieldDefinition Cause { get; set; }
        public ReportFieldDefinition Responsiblity { get; set; }

        /// <summary>
        /// GeneralReference defaults to the Sire Reference label and starts active and optional.
        /// </summary>
        public ReportFieldDefinition GeneralReference { get; set; }
        
    }
}
