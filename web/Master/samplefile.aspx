<%@ Page Language="C#" %>
<html>
<head><title>Import sample file</title></head>
<body>
    <p>An import file (.xls or .csv) holds one row per record; its first row names the columns.</p>
    <table border="1">
        <tr><th>Import Into</th><th>First row of the file</th><th>Example row</th></tr>
        <tr><td>State Master</td><td>State_Name,State_Zone</td><td>Gujarat,West</td></tr>
        <tr><td>City Master</td><td>State_Name,City_Name</td><td>Gujarat,Ahmedabad</td></tr>
    </table>
</body>
</html>
