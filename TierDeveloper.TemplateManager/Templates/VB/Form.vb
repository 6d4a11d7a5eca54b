' <%= filename %>: added to <%= projectname %> on <%= curdate %>.
Public Class <%= filenamebase %>

End Class
